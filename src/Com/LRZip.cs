/*
 * Extracts ZIP archives with SharpZipLib in three ways. The first entry of an archive file can go
 * to one output file, with an optional MD5 of the extracted bytes. Every entry of an archive file
 * can go into a folder, with names that resolve outside it refused. The first entry of an
 * in-memory archive can be read into a UTF-8 string. Each call sets the library's code page to
 * UTF-8 for entry names and reports failure by returning false, the first and last also with a
 * message in an out parameter.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace Com
{
    public class LRZip
    {
        /// <summary>
        /// A 2048-byte copy buffer shared by both file extractors; each read fills at most this
        /// much.
        /// </summary>
        static byte[] s_Buffer = new byte[1024*2];

        public static bool UnZipSingleFile(string zipFilePath,string outFilePath, out string error, string md5 = "", bool checkMD5 = false)
        {
            error = string.Empty;
            if(!File.Exists(zipFilePath))
            {
                error = "unzip single file not find file " + zipFilePath;
                return false;
            }

            // The code page is a static setting of the library, so it stays in force for every
            // later zip call in the process.
            ZipStrings.CodePage = Encoding.UTF8.CodePage;

            ZipInputStream zipInput;
            zipInput = new ZipInputStream(File.OpenRead(zipFilePath));

            // Only the first entry is extracted, and it must be a file. Any further entries are
            // ignored. An archive whose first entry cannot be read is closed and refused.
            ZipEntry entry;
            try {
                entry = zipInput.GetNextEntry();
            } catch (Exception ex) {
                zipInput.Close();
                error = "unzip single file entry error " + ex.Message;
                return false;
            }
            HashAlgorithm hash = null;
            if(checkMD5)
            {
                hash = new MD5CryptoServiceProvider();
                hash.Initialize();
            }
            bool ret;
            // An empty archive gives a null entry and a folder as first entry fails IsFile; both
            // are refused.
            if (entry != null && entry.IsFile) {
                FileStream fs = null;
                try
                {
                    fs = new FileStream(outFilePath, FileMode.OpenOrCreate);
                    // OpenOrCreate keeps an existing file, so its length is cut to 0 to drop old
                    // bytes beyond the new content.
                    fs.SetLength(0);
                    int readLen = zipInput.Read(s_Buffer, 0, s_Buffer.Length);
                    while (readLen > 0)
                    {
                        fs.Write(s_Buffer, 0, readLen);
                        // The MD5 is of the extracted bytes, not of the archive, built block by
                        // block as they are written.
                        if(checkMD5) hash.TransformBlock(s_Buffer, 0, readLen, null, 0);
                        readLen = zipInput.Read(s_Buffer, 0, s_Buffer.Length);
                    }
                    if(checkMD5)
                    {
                        hash.TransformFinalBlock(new byte[0], 0, 0);
                        string str = Helper.MD5BytesToString(hash.Hash);
                        // On a mismatch the written file stays on disk; only the return value and
                        // error report it.
                        ret = str == md5;
                        if (!ret)
                        {
                            error = "unzip single file md5 error " + str + " " + md5;
                        }
                    }
                    else
                    {
                        ret = true;
                    }
                }
                catch(Exception ex)
                {
                    error = "unzip single file zip error " + ex.ToString();
                    ret = false;
                }
                finally
                {
                    if(fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                }
            }
            else
            {
                error = "unzip single file entry error";
                ret = false;
            }

            zipInput.Close();
            zipInput.Dispose();
            return ret;
        }

        public static bool UnZipMultFile(string zipFilePath, string fileDirPath)
        {
            if (!File.Exists(zipFilePath))
            {
                return false;
            }

            ZipStrings.CodePage = Encoding.UTF8.CodePage;

            ZipInputStream zipInput;
            zipInput = new ZipInputStream(File.OpenRead(zipFilePath));

            ZipEntry entry;
            try {
                entry = zipInput.GetNextEntry();
            } catch (Exception) {
                // A first entry that cannot be read returns false with nothing written.
                zipInput.Close();
                return false;
            }
            bool ret = true;
            while (entry != null)
            {
                // Joined by plain concatenation, so fileDirPath needs a trailing separator: "out/"
                // and "a/b.txt" give "out/a/b.txt".
                string filePath = fileDirPath + entry.Name;
                FileStream fs = null;
                try
                {
                    // A name such as "../x" that resolves outside the folder throws, which ends
                    // the loop with false; entries already written are kept.
                    if (!IsInsideDir(fileDirPath, filePath))
                    {
                        throw new IOException("unzip entry outside target dir " + entry.Name);
                    }
                    // Folder entries only create the folder and then move on to the next entry.
                    if (entry.IsDirectory)
                    {
                        if (!Directory.Exists(filePath)) 
                        {
                            Directory.CreateDirectory(filePath);
                        }
                        entry = zipInput.GetNextEntry();
                        continue;
                    }
                    // Archives often list no entries for folders, so a file's folder is made here.
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    fs = new FileStream(filePath, FileMode.OpenOrCreate);
                    fs.SetLength(0);
                    int readLen = zipInput.Read(s_Buffer, 0, s_Buffer.Length);
                    while (readLen > 0)
                    {
                        fs.Write(s_Buffer, 0, readLen);
                        readLen = zipInput.Read(s_Buffer, 0, s_Buffer.Length);
                    }
                    // Read inside the try, so a corrupt next entry ends the loop and the archive is
                    // still closed.
                    entry = zipInput.GetNextEntry();
                }
                catch(Exception)
                {
                    ret = false;
                    break;
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                }
            }

            zipInput.Close();
            zipInput.Dispose();
            return ret;
        }
        
        private static bool IsInsideDir(string dirPath, string filePath)
        {
            // Appending "_" and taking its folder yields dirPath itself when it ends with a
            // separator: "/data/out/" gives "/data/out". The separator is then added back, so
            // "/data/outer/f" does not match.
            string baseDir = Path.GetDirectoryName(Path.GetFullPath(dirPath + "_"));
            if (string.IsNullOrEmpty(baseDir)) return false;
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(baseDir, StringComparison.Ordinal);
        }

        public static bool UnZipDataToString(byte[] data, out string str, out string err)
        {
            MemoryStream inStream = new MemoryStream(data);

            str = string.Empty;
            err = string.Empty;

            ZipStrings.CodePage = Encoding.UTF8.CodePage;
            try
            {
                ZipInputStream zipInput = new ZipInputStream(inStream);
                // Only the first entry is read; an empty archive leaves entry null, and the
                // resulting exception is caught below as a failure.
                ZipEntry entry = zipInput.GetNextEntry();

                long size = entry.Size;
                // An entry whose sizes follow its data gives -1 here, so it is read to its end.
                if (size < 0)
                {
                    str = new StreamReader(zipInput, Encoding.UTF8).ReadToEnd();
                    return true;
                }
                byte[] buff = new byte[size];
                int realsize = zipInput.Read(buff, 0, buff.Length);
                // Read may return fewer bytes than asked: for size 10, reads of 4 and then 6 fill
                // the buffer. A read of 0 means the data ended early, and the string is built from
                // the bytes actually read.
                while (realsize != size)
                {
                    int count = zipInput.Read(buff, realsize, ((int)size) - realsize);
                    realsize += count;
                    if (count == 0)
                    {
                        break;
                    }
                }

                str = Encoding.UTF8.GetString(buff, 0, realsize);

                return true;
            }
            catch (Exception ex)
            {
                err = "UnZipDataToString error " + ex.Message;
                return false;
            }
        }
    }


}
