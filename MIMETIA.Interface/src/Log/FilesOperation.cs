/*
 * Provides file helpers for logging and copying. SaveFile appends text to a file under a lock,
 * first making its folder through CreateDirectory. copyDirectory walks a folder tree, calling
 * copyFile for each level's files and then recursing into each subfolder. AssemblyDirectory
 * reports the folder holding the running assembly. Only SaveFile uses the instance lock; the copy
 * helpers and AssemblyDirectory are static and take no lock.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Security.Cryptography;

namespace MIMETIA.Interface.Log
{
    public class FilesOperation
    {
        public bool SaveFile(string path, string fileName, string content, string encoding = "UTF-8")
        {
            try
            {
                bool result_ok = false;

                // Because lockHelper is an instance field, this lock only serialises writes made
                // through the same FilesOperation object; two instances can still append to the
                // same file at once.
                lock (lockHelper)
                {
                    try
                    {
                        // The folder is made before the stream is opened, since FileStream does
                        // not create missing directories. path and fileName are joined by plain
                        // concatenation, so path needs its trailing separator: logs\ plus a.txt
                        // gives logs\a.txt.
                        CreateDirectory(path);

                        //如果文件不存在则创建文件
                        using (FileStream fs = new FileStream(path +
                                                                fileName,
                                                                FileMode.Append,
                                                                FileAccess.Write))
                        {
                            //文件使用指定的编码格式写入
                            using (StreamWriter sw = new StreamWriter(fs,
                                                                        System.Text.Encoding
                                                                        .GetEncoding(encoding)))
                            {
                                // Append mode puts the text after any existing content. An unknown
                                // encoding name makes GetEncoding throw before this point, so
                                // nothing is written.
                                sw.Write(content);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {

                    }

                }
                return result_ok;
            }
            catch (Exception ex)
            {
                return false;
            }
        }        

        /// <summary>
        /// Returns true only when it created the folder; false means the folder already existed or
        /// creation threw.
        /// </summary>
        public bool CreateDirectory(string path)
        {
            try
            {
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
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 复制目录及其子目录文件（不含目标目录）
        /// </summary>
        /// <param name="sourceDirectory">原目录</param>
        /// <param name="destDirectory">目标目录</param>
        public static void copyDirectory(string sourceDirectory, string destDirectory)
        {
            if (!Directory.Exists(sourceDirectory))
            {
                Directory.CreateDirectory(sourceDirectory);
            }
            if (!Directory.Exists(destDirectory))
            {
                Directory.CreateDirectory(destDirectory);
            }
            copyFile(sourceDirectory, destDirectory);

            // Files at this level are copied first. Each subfolder's destination name is then
            // formed by cutting the source prefix off its full path, and the walk recurses, so the
            // whole tree is copied depth first.
            string[] sourceDirecties = Directory.GetDirectories(sourceDirectory);

            foreach (string directoryPath in sourceDirecties)
            {
                var copeDestDirectory = destDirectory + "\\" + directoryPath.Substring(sourceDirectory.Length);
                copyDirectory(directoryPath, copeDestDirectory);
            }
        }

        /// <summary>
        /// 复制目录中的文件（不含子目录）
        /// </summary>
        /// <param name="sourceDirectory">原目录</param>
        /// <param name="destDirectory">目标目录</param>
        public static void copyFile(string sourceDirectory, string destDirectory)
        {
            string[] files = Directory.GetFiles(sourceDirectory);

            foreach (string filePath in files)
            {
                var fileDestDirectory = destDirectory + "\\" + filePath.Substring(sourceDirectory.Length);
                // An existing destination file is overwritten; otherwise a plain copy is made.
                if (File.Exists(fileDestDirectory))
                {
                    File.Copy(filePath, fileDestDirectory, true);
                }
                else
                {
                    File.Copy(filePath, fileDestDirectory);
                }
            }
        }

        private object lockHelper = new object();

        public static string AssemblyDirectory
        {
            get
            {

                // CodeBase is a URI string, so it is parsed and its escaped path is decoded (a
                // segment My%20App becomes My App) before the file name is dropped to leave the
                // folder.
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;

                UriBuilder uri = new UriBuilder(codeBase);

                string path = Uri.UnescapeDataString(uri.Path);

                return Path.GetDirectoryName(path);

            }
        }






    }
}
