/*
 * Declares the contract that ComFunction implements for COM clients.
 */
namespace VelriRix
{
    public interface IVelriRix
    {
        /// <summary>
        /// 加密字符串
        /// </summary>
        string GetEncrypt3DES(string strPara1, string strPara2);

        /// <summary>
        /// 国信电子印章获得电子印章数量
        /// </summary>
        int GetGXSignCount(string strPdfPath);

        /// <summary>
        /// Zips every file under strDir into strZipName, keeping relative folders.
        /// </summary>
        bool zipDir(string strDir, string strZipName);
    }
}
