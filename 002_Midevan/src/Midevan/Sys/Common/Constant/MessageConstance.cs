namespace Midevan.Sys.Common.Constant
{
    /// <summary>
    /// 定义消息的常量
    /// </summary>
    public class MessageConstance
    {
        /// <summary>
        /// 一次加密文件失败
        /// </summary>
        public static readonly string MSG_EnCrypt_1 = "一次加密文件失败！\r\n{0}";

        /// <summary>
        /// 二次加密文件失败
        /// </summary>
        public static readonly string MSG_EnCrypt_2 = "二次加密文件失败！\r\n{0}";


        /// <summary>
        /// 字符串签名失败
        /// </summary>
        public static readonly string MSG_DigitalSign_1 = "字符串签名失败！\r\n{0}";

        /// <summary>
        /// 文件签名失败
        /// </summary>
        public static readonly string MSG_DigitalSign_2 = "文件签名失败！\r\n{0}";

        /// <summary>
        /// 签名证书获取失败
        /// </summary>
        public static readonly string MSG_DigitalSign_3 = "签名证书获取失败！\r\n{0}";

        /// <summary>
        /// 签名证书有效期获取失败
        /// </summary>
        public static readonly string MSG_DigitalSign_4 = "签名证书有效期获取失败！\r\n{0}";

        /// <summary>
        /// 获得和签名证书相匹配的加密证书失败
        /// </summary>
        public static readonly string MSG_DigitalSign_5 = "获得和签名证书相匹配的加密证书失败！\r\n{0}";

        /// <summary>
        /// 获得签名证书DN失败
        /// </summary>
        public static readonly string MSG_DigitalSign_6 = "获得签名证书DN失败！\r\n{0}";

        /// <summary>
        /// 获得签名证书使用单位名称失败
        /// </summary>
        public static readonly string MSG_DigitalSign_7 = "获得签名证书使用单位名称失败!\r\n{0}";

        /// <summary>
        /// 获得网员号信息失败
        /// </summary>
        public static readonly string MSG_DigitalSign_8 = "获得网员号信息失败!\r\n{0}";

        /// <summary>
        /// 获取加密锁网员号失败
        /// </summary>
        public static readonly string MSG_HDGetID_1 = "获取加密锁网员号失败！\r\n{0}";




    }
}
