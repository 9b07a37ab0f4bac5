/*
 * Appends text to files and copies directory trees. SaveFile first makes sure the folder exists
 * through CreateDirectory, then appends the content to path plus file name under an instance lock,
 * and swallows any I/O error. The static copyDirectory copies one level of files with copyFile and
 * then recurses into each subfolder. Every destination path is built by taking the part of the
 * source path after the source root and appending it to the destination root with a backslash.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace RedisService
{
    /// <summary>
    /// 文件操作类
    /// </summary>
    internal class FilesOperation
    {
        /// <summary>
        /// 锁
        /// </summary>
        private object lockHelper = new object();
        #region 写入文件（TXT）
        /// <summary>
        /// 写TXT
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="fileName">文件名及后缀</param>
        /// <param name="content">内容</param>
        /// <returns></returns>
        public bool SaveFile(string path, string fileName, string content, string encoding= "UTF-8")
        {
            try
            {
                bool returnValue = false;
                lock (lockHelper)
                {
                    try
                    {
                        // path and fileName are joined by plain concatenation, so path must end
                        // with a separator; the result of CreateDirectory is ignored because it is
                        // also false when the folder already exists.
                        CreateDirectory(path);
                        // FileMode.Append creates the file if it is missing and writes at its end,
                        // so repeated calls add to one file instead of overwriting it.
                        using (FileStream fs = new FileStream(path + fileName, FileMode.Append, FileAccess.Write))
                        {
                            // The encoding is looked up by name through Encoding.GetEncoding; an
                            // unknown name throws, the inner catch swallows it, and nothing is
                            // written.
                            using (StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(encoding)))
                            {
                                sw.Write(content);
                            }
                        }
                    }
                    catch
                    {                        
                    }
                }
                return returnValue;
                
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region 创建目录
        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="path"></param>
        public bool CreateDirectory(string path)
        {
            try
            {
                // Returns true only when it created the folder; an existing folder gives false,
                // and so does any exception such as an invalid path, so false alone does not tell
                // the caller which case happened.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
        #region 对目录进行复制
        /// <summary>
        /// Both roots are created when absent, so a missing source gives an empty source folder and
        /// an empty copy rather than an exception.
        /// </summary>
        public static void copyDirectory(string sourceDirectory,string destDirectory)
        {
            //判断源目录、目标目录是否存在  不存在则创建 
            if (!Directory.Exists(sourceDirectory))
            {
                Directory.CreateDirectory(sourceDirectory);
            }
            if (!Directory.Exists(destDirectory))
            {
                Directory.CreateDirectory(destDirectory);
            }
            //copy文件
            copyFile(sourceDirectory,destDirectory);
            //拿到源路径的子文件夹
           string [] directionName= Directory.GetDirectories(sourceDirectory); 
            //递归复制子文件夹
            foreach(string directionPath in directionName)
            {  
                //构建源
              string destDirectionName= destDirectory + "\\" + directionPath.Substring(sourceDirectory.Length);
                // Recursion goes depth first, and each subfolder is treated as a new root with its
                // own copyFile pass.
                copyDirectory(directionPath, destDirectionName);
            }
        }
        #endregion

        #region 对文件进行复制
        public static  void copyFile(string sourceDirectory,string destDirectory)
        {
            //拿到子文件夹中的所有文件名 
            string[] fileNames = Directory.GetFiles(sourceDirectory);
            foreach (string filePath in fileNames)
            {
               // Example: with source root in\ and file in\a.txt the substring is a.txt, and with
               // destination out the target becomes out\a.txt.
               string destFileName= destDirectory + "\\" + filePath.Substring(sourceDirectory.Length);
                // Existing targets are copied with the overwrite flag; new ones are copied without
                // it.
                if (File.Exists(destFileName))
                {
                    File.Copy(filePath, destFileName, true);
                }
                else
                {
                    File.Copy(filePath, destFileName);
                }
            }
        }
        #endregion
    }
}
