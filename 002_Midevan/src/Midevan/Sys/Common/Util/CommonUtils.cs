/*
 * Static helpers for the rest of the program: joining paths, running an archiver kept under the
 * startup folder to pack and unpack files, turning small numeric codes into fixed display text,
 * searching XML nodes, comparing numbers and text, setting tree node icons, reading machine and
 * config details, and checking input. The methods share no state. Each works only on its
 * arguments, the file system, the startup folder or WMI. Several compare helpers try a numeric
 * parse first and fall back to text rules when parsing throws. The check helpers report problems
 * by throwing, and CheckBanJiao gathers every failing field into one MidevanException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using System.Management;

namespace Midevan.Sys.Common.Util
{
    public class CommonUtils
    {
        /// <summary>
        /// 组合两个路径，确保正确性
        /// </summary>
        /// <param name="path1">文件夹路径</param>
        /// <param name="path2">文件路径</param>
        /// <returns>正确的文件路径</returns>
        public static string FilePathCombine(string path1, string path2)
        {
            string filePath = null;
            // The four branches leave exactly one separator at the join. With a backslash
            // separator, "C:\a\" and "\b.txt" both carry one, so the trailing one on path1 is cut
            // off to give "C:\a\b.txt". "C:\a" and "b.txt" carry none, so one is inserted between
            // them. A null argument throws from EndsWith or StartsWith.
            if (path1.EndsWith(Path.DirectorySeparatorChar.ToString()) && path2.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
                filePath = path1.Substring(0, path1.LastIndexOf(Path.DirectorySeparatorChar.ToString())) + path2;
            }
            else if (path1.EndsWith(Path.DirectorySeparatorChar.ToString()) && !path2.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
                filePath = path1 + path2;
            }
            else if (!path1.EndsWith(Path.DirectorySeparatorChar.ToString()) && path2.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
                filePath = path1 + path2;
            }
            else
            {
                filePath = path1 + Path.DirectorySeparatorChar + path2;
            }
            return filePath;
        }

        /// <summary>
        /// 解压rar文件
        /// </summary>
        /// <param name="rarFilePath">rar文件路径</param>
        /// <param name="unCompressDir">解压目标路径</param>
        public static void UnCompressRAR(string rarFilePath, string unCompressDir)
        {
            try
            {
                FileInfo info = new FileInfo(rarFilePath);
                // Rar.exe is taken from the bin folder under the startup folder. It is not quoted:
                // FileName is taken whole, so spaces in that path survive.
                string rarEXE = Application.StartupPath + "\\bin\\Rar.exe";
                // The destination folder is created first, so extracting into a folder that does
                // not exist yet still works.
                if (!Directory.Exists(unCompressDir)) Directory.CreateDirectory(unCompressDir);
                // Both paths are quoted so that spaces in them survive. The destination ends in
                // two backslashes before the closing quote. Under the usual Windows argument rules
                // this keeps the quote from being read as escaped, and the tool gets the folder
                // with one trailing backslash.
                string Arguments = "x \"" + info.FullName + "\" -y -ad \"" + unCompressDir + "\\\\\"";
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = rarEXE;
                startInfo.Arguments = Arguments;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // Removing the file name from the full path leaves the containing folder, with its
                // trailing separator.
                startInfo.WorkingDirectory = info.FullName.Replace(info.Name, "");
                Process process = new Process();
                process.StartInfo = startInfo;
                process.Start();
                // This blocks the caller until Rar exits. A failed extraction (a non-zero exit
                // code) throws, as does a failure to start Rar.exe.
                process.WaitForExit();
                // The exit code is read before Close, which releases the process object.
                if (process.ExitCode != 0)
                    throw new MidevanException("解压缩文件失败！");
                process.Close();
            }
            catch (Exception ex)
            {
                // Rethrows whatever was caught, including the MidevanException raised for a
                // non-zero exit code.
                throw ex;
            }

        }

        /// <summary>
        /// 压缩rar文件
        /// </summary>
        /// <param name="compressFile">需要压缩的文件</param>
        /// <param name="rarFileName">生成的Rar文件地址</param>
        public static void CompressRAR(string compressFile, string rarFileName)
        {
            try
            {
                FileInfo info = new FileInfo(rarFileName);
                string rarEXE = Application.StartupPath + "\\bin\\Rar.exe";
                // Adds compressFile to the archive at rarFileName. Both paths are quoted.
                string Arguments = "a \"" + rarFileName + "\" \"" + compressFile + "\" -ep1";
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = rarEXE;
                startInfo.Arguments = Arguments;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // Runs the tool in the folder that will hold the archive.
                startInfo.WorkingDirectory = info.FullName.Replace(info.Name, "");
                Process process = new Process();
                process.StartInfo = startInfo;
                process.Start();
                // Returns once the archiver exits. Its exit code is not read, so only a failure to
                // start it throws.
                process.WaitForExit();
                process.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 获取字符串的长度
        /// </summary>
        /// <param name="value">字符串值</param>
        /// <returns></returns>
        public static string getStringValueLength(string value)
        {
            // The result is the byte count under the default encoding, returned as text and never
            // below "4". Null or "" gives "4", "abc" (3 bytes) gives "4", and a 10-byte string
            // gives "10".
            string result = "4";
            if (!string.IsNullOrEmpty(value))
            {
                byte[] bytes = System.Text.Encoding.Default.GetBytes(value);
                if (bytes.Length > 4)   result = bytes.Length.ToString();
            }
            return result;
        }


        /// <summary>
        /// 获取附件序号名称
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetStrNumber(string value)
        {
            string result = null;
            // Only "1" through "10" match. Any other value, null included, returns null.
            switch (value)
            {
                case "1":
                    result = "附件一";
                    break;
                case "2":
                    result = "附件二";
                    break;
                case "3":
                    result = "附件三";
                    break;
                case "4":
                    result = "附件四";
                    break;
                case "5":
                    result = "附件五";
                    break;
                case "6":
                    result = "附件六";
                    break;
                case "7":
                    result = "附件七";
                    break;
                case "8":
                    result = "附件八";
                    break;
                case "9":
                    result = "附件九";
                    break;
                case "10":
                    result = "附件十";
                    break;
                    
            }
            return result;
        }

        /// <summary>
        /// 获取大写
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetDXStrNumber(string value)
        {
            string result = null;
            // Covers "1" through "15". Any other value returns null.
            switch (value)
            {
                case "1":
                    result = "一";
                    break;
                case "2":
                    result = "二";
                    break;
                case "3":
                    result = "三";
                    break;
                case "4":
                    result = "四";
                    break;
                case "5":
                    result = "五";
                    break;
                case "6":
                    result = "六";
                    break;
                case "7":
                    result = "七";
                    break;
                case "8":
                    result = "八";
                    break;
                case "9":
                    result = "九";
                    break;
                case "10":
                    result = "十";
                    break;
                case "11":
                    result = "十一";
                    break;
                case "12":
                    result = "十二";
                    break;
                case "13":
                    result = "十三";
                    break;
                case "14":
                    result = "十四";
                    break;
                case "15":
                    result = "十五";
                    break;
            }
            return result;
        }

        /// <summary>
        /// 获取指定的xml节点的子节点值
        /// </summary>
        /// <param name="xmlNode">指定xml节点</param>
        /// <param name="childNodeName">需要获取的子节点名</param>
        /// <returns>指定子节点的内容</returns>
        public static string GetChildNodeInnerTextByName(XmlNode xmlNode, string childNodeName)
        {
            string nodeValue = "";
            // Only direct children are checked, by exact case-sensitive name, and the first match
            // wins. With no match the result is an empty string, not null.
            foreach (XmlNode childCurrentNode in xmlNode.ChildNodes)
            {
                if (childCurrentNode.Name.Equals(childNodeName))
                {
                    nodeValue = childCurrentNode.InnerText;
                    break;
                }
            }
            return nodeValue;
        }

        /// <summary>
        /// 获取指定节点的子节点
        /// </summary>
        /// <param name="xmlNode">指定xml节点</param>
        /// <param name="childNodeName">指定的子节点名</param>
        /// <returns></returns>
        public static XmlNode GetChildNodeByName(XmlNode xmlNode, string childNodeName)
        {
            XmlNode retXmlNode = null;
            // Same search as GetChildNodeInnerTextByName, but returns the node itself, or null
            // when no direct child matches.
            foreach (XmlNode childCurrentNode in xmlNode.ChildNodes)
            {
                if (childCurrentNode.Name.Equals(childNodeName))
                {
                    retXmlNode = childCurrentNode;
                    break;
                }
            }
            return retXmlNode;
        }

        /// <summary>
        /// 根据指定的属性名和属性值，从子节点中获取对应的节点元素
        /// </summary>
        /// <param name="xmlNodeList">需要查找的节点列表，包括子孙节点</param>
        /// <param name="attributeName">指定的属性名,此处需要带"attribute"</param>
        /// <param name="attributeValue">指定属性名对应的属性值</param>
        /// <returns></returns>
        public static XmlNode GetXmlNodeByAttributeValue(XmlNodeList xmlNodeList, string attributeName, string attributeValue)
        {
            XmlNode retXmlNode = null;
            // The search is depth-first in document order. Each node's own attribute is tested
            // before its descendants, and those before its later siblings. The first node in that
            // order that matches is returned.
            foreach (XmlNode child in xmlNodeList)
            {
                // Nodes whose Attributes is null, such as text nodes, are skipped without error.
                if (child.Attributes != null && child.Attributes[attributeName] != null)
                {
                    XmlAttribute xmlAttr = child.Attributes[attributeName];
                    if (attributeValue.Equals(xmlAttr.Value))
                    {
                        retXmlNode = child;
                        break;
                    }
                }

                //否则用递归寻找
                if (child.HasChildNodes && retXmlNode == null)
                    retXmlNode = CommonUtils.GetXmlNodeByAttributeValue(child.ChildNodes, attributeName, attributeValue);
                // A hit inside a subtree also ends this loop, so siblings after it are not
                // searched.
                if (retXmlNode != null)
                    break;
            }

            return retXmlNode;
        }

        /// <summary>
        /// Collects every direct child whose name equals childName, in document order. Deeper
        /// descendants are not included. Returns an empty list, never null, when none match.
        /// </summary>
        public static List<XmlNode> GetChildXmlNodeListByChildName(XmlNode xmlNode, string childName)
        {
            List<XmlNode> retXmlNodeList = new List<XmlNode>();
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                if (childName.Equals(childNode.Name))
                    retXmlNodeList.Add(childNode);

            }
            return retXmlNodeList;
        }

        /// <summary>
        /// 返回职称
        /// </summary>
        /// <param name="zcCode"></param>
        /// <returns></returns>
        public static string GetRyZhiCheng(string zcCode)
        {
            string result = "";
            // Codes are grouped by their hundreds digit, and each group is one family of titles.
            // For example, "102" picks the second title of the 100 group. Unknown codes, and null,
            // return an empty string.
            switch (zcCode)
            {
                case "101":
                    result = "高级工程师";
                    break;
                case "102":
                    result = "工程师";
                    break;
                case "103":
                    result = "助理工程师";
                    break;
                case "104":
                    result = "技术员";
                    break;

                case "201":
                    result = "高级经济师";
                    break;
                case "202":
                        result = "经济师";
                        break;
                case "203":
                            result = "助理经济师";
                            break;

                case "301":
                            result = "总工程师";
                            break;
                case "302":
                            result = "副总工程师";
                            break;
                
                case "401":
                            result = "教授";
                            break;
                case "402":
                            result = "副教授";
                            break;

                case "501":
                            result = "高级建筑师";
                            break;
                case "502":
                            result = "建筑师";
                            break;

                case "601":
                            result = "高级讲师";
                            break;
                case "602":
                            result = "讲师";
                            break;
                case "701":
                            result = "高级会计师";
                            break;
                case "702":
                            result = "会计师";
                            break;
                case "703":
                            result = "助理会计师";
                            break;

                case "801":
                            result = "高级工艺美术师";
                            break;

                case "901":
                            result = "高级审计师";
                            break;

            }
            return result;
        }

        /// <summary>
        /// 判断是否是数字
        /// </summary>
        /// <returns></returns>
        public static bool IsMoneyNumber(string value)
        {
            bool result = false;
            // Commas are removed first, so "1,234.50" parses, and the parse uses the current
            // culture. A null value throws here, before the try.
            value = value.Replace(",", "");
            try
            {
                // The parsed value is thrown away. Only whether parsing throws matters.
                double.Parse(value);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 启动程序
        /// </summary>
        /// <param name="file">执行文件路径(文件扩展名必须为：exe、cmd、bat、vbs、vbe、com、pif)</param>
        /// <param name="workdirectory">工作目录</param>
        /// <param name="args">参数</param>
        /// <param name="style">执行文件运行时的模式</param>
        /// <returns></returns>
        public static bool StartProcess(string file, string workdirectory, string args, ProcessWindowStyle style)
        {
            try
            {
                Process p = new Process();
                ProcessStartInfo info = new ProcessStartInfo(file, args);
                info.WindowStyle = style;
                info.WorkingDirectory = workdirectory;           
                p.StartInfo = info;
                // With UseShellExecute off, the file is started directly rather than through the
                // shell.
                p.StartInfo.UseShellExecute = false;
                p.Start();
                // Returns without waiting. True only means that the process started. Closing
                // releases only the handle; the program keeps running.
                p.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Failures are shown to the user here and reach the caller only as false.
                MessageBox.Show("启动应用程序时出错！原因：" + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// 设置树节点的图片
        /// </summary>
        /// <param name="treeNodeList"></param>
        public static void BindTreeViewImage(TreeNodeCollection treeNodeList)
        {
            // A leaf node gets an icon chosen from its Tag. A node with children gets index 0 and
            // is walked recursively, so the whole subtree is set. Both image indexes are set so a
            // selected node keeps the same icon.
            foreach (TreeNode childNode in treeNodeList)
            {
                if (childNode.Nodes.Count == 0)
                {
                    if (childNode.Tag == null)
                    {
                        childNode.ImageIndex = 2;
                        childNode.SelectedImageIndex = 2;
                    }
                    else
                    {
                        // Matching is by substring of the lowercased Tag, so "A.PDF" and
                        // "a.pdf.bak" both get index 3. ".pdf" is tested before ".dwg".
                        string nodePath = childNode.Tag.ToString().ToLower();
                        if (nodePath.Contains(".pdf"))
                        {
                            childNode.ImageIndex = 3;
                            childNode.SelectedImageIndex = 3;
                        }
                        else  if (nodePath.Contains(".dwg"))
                        {
                            childNode.ImageIndex = 5;
                            childNode.SelectedImageIndex = 5;
                        }
                        else
                        {
                            childNode.ImageIndex = 2;
                            childNode.SelectedImageIndex = 2;
                        }
                    }
                }
                else
                {
                    childNode.ImageIndex = 0;
                    childNode.SelectedImageIndex = 0;
                    CommonUtils.BindTreeViewImage(childNode.Nodes);
                }           
            }
        }

        /// <summary>
        /// 检查文件名称中是否包含"#"、"/"和空格
        /// </summary>
        /// <param name="FileName">文件名称</param>
        public static void CheckFileName(string FileName)
        {
            // Only the last segment of the path is checked, so a space in a folder name passes. A
            // plain Exception is thrown, not MidevanException.
            FileInfo fileInfo = new System.IO.FileInfo(FileName);
            string[] SplitStringList = new string[3] { "#", "/"," "};
            // The characters are checked in array order. The first one found stops the method with
            // its exception.
            foreach (string SplitString in SplitStringList)
            {
                if (fileInfo.Name.Contains(SplitString))
                    throw new Exception("文件名称中含有非法的字符：" + SplitString);
            }
        }

        /// <summary>
        /// 比较
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static int CompareDecimalValue(string value1, string value2)
        {
            int retValue = 0;
            // Both values must parse as decimal, or the parse exception reaches the caller. The
            // comparison is numeric, so "1.50" and "1.5" compare equal.
            retValue=decimal.Parse(value1).CompareTo(decimal.Parse(value2));
            return retValue;
        }

        /// <summary>
        /// 比较小数值 或 字符串
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static int CampareDecimalAndStringValue(string value1, string value2)
        {
            int retValue = 0;
            try
            {
                // If either value fails to parse, the whole comparison falls back to
                // culture-sensitive string order. "10" against "9" gives a positive result as
                // numbers, but "10a" against "9" is compared as text and gives a negative one.
                retValue = decimal.Parse(value1).CompareTo(decimal.Parse(value2));
            }
            catch
            {
                retValue = value1.CompareTo(value2);
            }
            return retValue;
            
        }

        /// <summary>
        /// 获取机器的Mac
        /// </summary>
        /// <returns></returns>
        public static string GetMachineKey()
        {
            // Reads the network adapter settings through WMI.
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            string strMac = "";
            foreach (ManagementObject mo in moc)
            {
                // Each IP-enabled adapter overwrites strMac, so the last one enumerated wins.
                if (bool.Parse(mo["IPEnabled"].ToString()) == true)
                {
                    strMac = mo["MacAddress"].ToString();
                }
            }
            // With no IP-enabled adapter, a fixed message text is returned instead of an address.
            // Otherwise colons become dashes, so "AA:BB:CC" becomes "AA-BB-CC".
            if (string.IsNullOrEmpty(strMac))
                strMac = "未检测到Mac地址";
            else
                strMac = strMac.Replace(":", "-");

            return strMac;
        }

        /// <summary>
        /// 获取二进制数字
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetBinaryNumber(string value)
        {
            // 定义一个能动态修改的字符串
            StringBuilder sb = new StringBuilder();

            // c#中的字符串相当于一个字符数组.
            char[] charArray = value.ToCharArray();
            // Only reverses the characters: "123" returns "321". No base conversion takes place.
            for (int i = charArray.Length - 1; i >= 0; i--)
            {
                sb.Append(charArray[i]);
            }
            // 把 StringBuilder 转成 string
            return sb.ToString();
        }


        /// <summary>
        /// 获取开标地点开户银行的地点
        /// </summary>
        /// <param name="selectIndex"></param>
        /// <returns></returns>
        public static string GetBankValue(string selectIndex)
        {
            string result = "";

            // Unknown indexes, and null, give an empty string.
            switch (selectIndex)
            {
                case "1":
                    result = "市公共资源交易中心";
                    break;
                case "2":
                    result = "南京市建设工程交易中心浦口分中心";
                    break;
                case "3":
                    result = "南京市建设工程交易中心江宁分中心";
                    break;
                case "4":
                    result = "南京市建设工程交易中心六合分中心";
                    break;
                case "5":
                    result = "高淳县建设工程交易中心";
                    break;
                case "6":
                    result = "溧水县建设工程交易中心";
                    break;

            }
          
            return result;
        }

        /// <summary>
        /// 获取开标地点开户银行的地址
        /// </summary>
        /// <param name="selectIndex"></param>
        /// <returns></returns>
        public static string GetKaiBiaoAddrValue(string selectIndex)
        {
            string result = "";
            // Uses the same scheme as GetBankValue, with eleven entries. Unknown indexes give an
            // empty string.
            switch (selectIndex)
            {
                case "1":
                    result = "南京市建设工程交易中心";
                    break;
                case "2":
                    result = "南京市建设工程交易中心浦口分中心";
                    break;
                case "3":
                    result = "南京市建设工程交易中心江宁分中心";
                    break;
                case "4":
                    result = "南京市建设工程交易中心六合分中心";
                    break;
                case "5":
                    result = "高淳县建设工程交易中心";
                    break;
                case "6":
                    result = "溧水县建设工程交易中心";
                    break;
                case "7":
                    result = "南京市化工园、评标中心(南京市六合区方水路168号)";
                    break;
                case "8":
                    result = "南京高新开发区管委会二楼评标室(高新开发区丽景路2号A棟)";
                    break;
                case "9":
                    result = "南京市建设工程交易中心一分部（栖霞区新港大道85号3楼）";
                    break;
                case "10":
                    result = "仙林大学城管委会栖霞区文苑路100号管委会";
                    break;
                case "11":
                    result = "南京市建设工程交易中心（江东中路259号新城大厦西侧南京市政务服务中心一楼）";
                    break;            

            }          
            return result;
        }

         /// <summary>
        /// 获取当前的版本号
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentVersion()
        {
            string strReturn = "";
            XmlDocument doc = new XmlDocument();
            // Loading throws if the config file is missing or malformed. A missing Version node
            // makes the next line throw a NullReferenceException.
            doc.Load(Application.StartupPath + "\\SystemConfig\\SystemConfig.xml");
            strReturn = doc.SelectSingleNode("/System/SoftWareInfo/Version").InnerText;
            doc = null;
            return strReturn;
        }

        /// <summary>
        /// 对比两个字符串的值
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static bool CompareStringValue(string value1, string value2)
        {
            bool result = true;
            // Null and empty count as the same value, so (null, "") is equal. One empty value
            // against one non-empty value is unequal.
            if (string.IsNullOrEmpty(value1) && string.IsNullOrEmpty(value2))
            {
                result = true;
            }
            else if (string.IsNullOrEmpty(value1) && !string.IsNullOrEmpty(value2))
            {
                result = false;
            }
            else if (!string.IsNullOrEmpty(value1) && string.IsNullOrEmpty(value2))
            {
                result = false;
            }
            else
            {
                try
                {
                    // When both values parse as double, they are compared as numbers, so "1.0" and
                    // "1" are equal. If either fails to parse, the catch compares them as text
                    // after ClearInCorrentChar, so "ab\r\n" and "ab" are equal.
                    if (!double.Parse(value1).Equals(double.Parse(value2)))
                    {
                        result = false;
                    }
                }
                catch
                {
                    if (!ClearInCorrentChar(value1).Equals(ClearInCorrentChar(value2)))
                    {
                        result = false;
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// 清理 \r \n
        /// </summary>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        public static string ClearInCorrentChar(string paramValue)
        {
            string retValue = "";
            // Calling Trim on null throws, so callers must pass a value. Input that is only
            // whitespace returns an empty string.
            if (!string.IsNullOrEmpty(paramValue.Trim()))
            {
                //先清理掉 \r
                retValue = paramValue.Trim().Replace("\r", "");
                //再清理掉 \n
                retValue = retValue.Replace("\n", "");
            }
            return retValue;
        }

        /// <summary>
        /// 检查输入值是否为半角
        /// </summary>
        /// <param name="messageList"></param>
        /// <param name="valueList"></param>
        public static void CheckBanJiao(string[] messageList, string[] valueList)
        {
            StringBuilder sbErrorMessage = new StringBuilder();

            // messageList is indexed in step with valueList, so it must be at least as long.
            for (int i = 0; i < valueList.Length; i++)
            {
                // A value passes only when each character encodes to one byte under the default
                // encoding. A character stored as two bytes, such as a full-width letter under a
                // double-byte code page, makes the counts differ.
                if (valueList[i].Length != System.Text.Encoding.Default.GetByteCount(valueList[i]))
                {
                    sbErrorMessage.Append(messageList[i]);
                    sbErrorMessage.Append("必须输入半角!");
                    sbErrorMessage.Append("\r\n");
                }

            }
            // All failing fields are collected first, one line each, and then reported together in
            // a single exception.
            if (sbErrorMessage.Length > 0)
                throw new MidevanException(sbErrorMessage.ToString());
        }
    }
}
