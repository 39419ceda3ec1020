using System;

namespace Midevan.Sys.Common
{
    /// <summary>
    /// 自定义Exception
    /// </summary>
    public class MidevanException : Exception
    {
        /// <summary>
        /// 错误消息
        /// </summary>
        private string errorMessage = "";

        /// <summary>
        /// 得到错误消息
        /// </summary>
        public override string Message
        {
            // Returns exactly the text passed to the constructor. The base Exception message is
            // never set.
            get { return errorMessage; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="message">信息</param>
        public MidevanException(String message)
        {
            errorMessage = message;
        }
    }
}
