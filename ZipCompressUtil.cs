/*
 * Static helpers built on SharpZipLib. They compress and expand single-entry data in memory,
 * extract zip and gzip archives to disk, and pack folders into zip files, optionally with a
 * password. Extraction walks entries in archive order with GetNextEntry and copies each entry's
 * bytes by reading the same stream until it returns zero at the end of that entry. Before writing
 * to disk, the zip extractors pass each target path through EnsureInsideFolder, which throws when
 * the resolved path falls outside the destination.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class ZipCompressUtil
{
    /// <summary>
    /// 压缩
    /// </summary>
    /// <param name="bytesToCompress"></param>
    /// <returns></returns>
    public static byte[] Compress(byte[] bytesToCompress)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (ZipOutputStream stream = new ZipOutputStream(ms))
            {
                // The data goes into one entry named entry; DeCompress reads back only the first
                // entry, so the two work as a pair.
                stream.PutNextEntry(new ZipEntry("entry"));
                stream.Write(bytesToCompress, 0, bytesToCompress.Length);
                // Finish writes the archive's closing records without closing ms, so ToArray
                // returns a complete zip image before disposal.
                stream.Finish();
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// 解压
    /// </summary>
    /// <param name="bytesToDecompress"></param>
    /// <returns></returns>
    public static byte[] DeCompress(byte[] bytesToDecompress)
    {
        // Null or empty input returns null rather than an empty array.
        if (bytesToDecompress == null || bytesToDecompress.Length == 0)
            return null;
        byte[] buffer = new byte[4096];
        using (MemoryStream ms = new MemoryStream(bytesToDecompress))
        {
            using (ZipInputStream stream = new ZipInputStream(ms))
            {
                // Only the first entry is positioned and read; any later entries are ignored.
                stream.GetNextEntry();
                using (MemoryStream mStream = new MemoryStream())
                {
                    while (true)
                    {
                        int length = stream.Read(buffer, 0, buffer.Length);
                        if (length > 0)
                        {
                            mStream.Write(buffer, 0, length);
                        }
                        else
                        {
                            stream.Close();
                            var result = mStream.ToArray();
                            mStream.Close();
                            return result;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 解压缩一个 zip 文件。
    /// </summary>
    /// <param name="sourceFile">要解压的文件。</param>
    /// <param name="destFolder">要解压到目标文件夹。</param>
    /// <returns>返回解压的文件名</returns>
    public static string UnZip(string sourceFile, string destFolder)
    {
        // Holds the name of the last root-level file seen and stays a single space when there is
        // none. Errors come back in the return value as 1; followed by the exception message
        // instead of being thrown.
        string packName = " ";
        try
        {
            ZipInputStream zipStream = new ZipInputStream(File.OpenRead(sourceFile.Trim()));
            ZipEntry entry;

            string folderName = destFolder; //解压出的文件放在预计解压到的文件夹中
            //把打包文件路径目录的 后面一个目录的文件夹作为 要解压到的目录
            string tempPath = " ";
            while ((entry = zipStream.GetNextEntry()) != null)
            {
                // Checked before any directory is created for the entry.
                EnsureInsideFolder(destFolder + "\\" + entry.Name, destFolder);

                //得到当前文件一级目录  
                tempPath = Path.GetDirectoryName(entry.Name);

                // tempPath becomes the first directory segment: for an entry a/b/c.txt the
                // directory is a\b, so tempPath is a\ with its trailing backslash; for a/c.txt it
                // stays a.
                if (tempPath.IndexOf("\\") >= 0)
                {
                    tempPath = tempPath.Substring(0, tempPath.IndexOf("\\") + 1);
                }
                string directoryName = Path.GetDirectoryName(entry.Name);
                string fileName = Path.GetFileName(entry.Name);

                // Entries inside a directory are written under destFolder plus that directory,
                // which is created on demand. A root-level file resets the folder to destFolder
                // and records its name. destFolder itself is not created here, so a root-level
                // file needs it to exist already; otherwise File.Create fails and the error text
                // is returned.
                if (directoryName != "")
                {
                    folderName = destFolder + "\\" + directoryName;
                    if (!Directory.Exists(folderName))
                    {
                        Directory.CreateDirectory(folderName);
                    }
                }
                else if (directoryName == "" && fileName != "")
                {
                    folderName = destFolder;
                    packName = fileName;
                }
                else if (directoryName != "" && fileName != "")
                {
                    if (directoryName.IndexOf("\\") > 0)
                    {
                        folderName = destFolder + "\\" + directoryName;
                    }
                }
                if (directoryName == tempPath)
                {
                    folderName = destFolder + "\\" + tempPath;
                }
                // Directory entries such as a/ have an empty file name and only produce folders;
                // each file is copied 2048 bytes at a time until the entry is exhausted.
                if (fileName != String.Empty)
                {
                    EnsureInsideFolder(folderName + "\\" + fileName, destFolder);
                    using (FileStream streamWriter = File.Create(folderName + "\\" + fileName))
                    {
                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            size = zipStream.Read(data, 0, data.Length);
                            if (size > 0)
                                streamWriter.Write(data, 0, size);
                            else
                                break;
                        }
                        streamWriter.Close();
                    }
                }
            }
            zipStream.Close();
            return packName;
        }
        catch (Exception ex)
        {
            return "1; " + ex.Message;
        }
    }

    /// <summary>
    /// 解压zip文件
    /// </summary>
    /// <param name="sourceFile"></param>
    /// <param name="destFolder"></param>
    public static void UnZip2(string sourceFile, string destFolder)
    {

        // The destination is created up front, so this works on a folder that does not yet exist.
        if (!Directory.Exists(destFolder))
        {
            Directory.CreateDirectory(destFolder);
        }
        using (ZipInputStream s = new ZipInputStream(File.OpenRead(sourceFile.Trim())))
        {
            string destFolderPath = destFolder;
            ZipEntry entry;
            while ((entry = s.GetNextEntry()) != null)
            {
                // 此判断 是对 文件夹进行处理
                if (entry.IsDirectory)
                {
                    string fileDir = Path.Combine(destFolderPath, entry.Name);
                    EnsureInsideFolder(fileDir, destFolderPath);
                    if (!Directory.Exists(fileDir))
                    {
                        Directory.CreateDirectory(fileDir);
                    }
                }
                // 解压出的是文件
                else if (entry.IsFile)
                {
                    string fileFullPath = Path.Combine(destFolderPath, entry.Name);
                    EnsureInsideFolder(fileFullPath, destFolderPath);
                    // Files that already exist on disk are kept and their entry is skipped, so
                    // extracting twice never overwrites.
                    if (!File.Exists(fileFullPath))
                    {
                        UnZipFile(fileFullPath, s);
                    }
                }
                else
                {
                    // An entry that is neither a directory nor a file aborts the whole extraction
                    // with this exception.
                    throw new Exception("无法识别入口类型");
                }
            }
        }
    }
    /// <summary>
    /// 解压缩一个 gzip 文件。
    /// </summary>
    /// <param name="zipfilename">gzip 文件名。</param>
    /// <param name="unzipfilename">解压出的文件名。</param>
    public static void UnGzipFile(string zipfilename, string unzipfilename)
    {
        // The whole gzip stream is decompressed into unzipfilename, which is created or
        // overwritten.
        using (ICSharpCode.SharpZipLib.GZip.GZipInputStream s = new ICSharpCode.SharpZipLib.GZip.GZipInputStream(File.OpenRead(zipfilename)))
        {
            using (FileStream streamWriter = File.Create(unzipfilename))
            {
                int size = 2048;
                byte[] data = new byte[2048];
                while (true)
                {
                    size = s.Read(data, 0, size);
                    if (size > 0)
                        streamWriter.Write(data, 0, size);
                    else
                        break;
                }
                streamWriter.Close();
            }
        }
    }
    /// <summary>
    /// 解压zip文件
    /// </summary>
    /// <param name="srcStream"></param>
    /// <param name="destFolder"></param>
    public static void UnZip2(Stream srcStream, string destFolder)
    {

        if (!Directory.Exists(destFolder))
        {
            Directory.CreateDirectory(destFolder);
        }
        // Same handling as the path-based overload, reading entries from a stream the caller
        // supplies.
        using (ZipInputStream s = new ZipInputStream(srcStream))
        {
            string destFolderPath = destFolder;
            ZipEntry entry;
            while ((entry = s.GetNextEntry()) != null)
            {
                // 此判断 是对 文件夹进行处理
                if (entry.IsDirectory)
                {
                    string fileDir = Path.Combine(destFolderPath, entry.Name);
                    EnsureInsideFolder(fileDir, destFolderPath);
                    if (!Directory.Exists(fileDir))
                    {
                        Directory.CreateDirectory(fileDir);
                    }
                }
                // 解压出的是文件
                else if (entry.IsFile)
                {
                    string fileFullPath = Path.Combine(destFolderPath, entry.Name);
                    EnsureInsideFolder(fileFullPath, destFolderPath);
                    if (!File.Exists(fileFullPath))
                    {
                        UnZipFile(fileFullPath, s);
                    }
                }
                else
                {
                    throw new Exception("无法识别入口类型");
                }
            }
        }
    }
    /// <summary>
    /// 读入一个zip文件，并把它的内容写入到指定文件的流中
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="zis"></param>
    private static void UnZipFile(string fileName, ZipInputStream zis)
    {
        // Creating the parent first lets file entries be written before, or without, their
        // directory entries.
        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
        using (var fileS = File.Create(fileName))
        {
            byte[] buffer = new byte[4096];
            int readCount = 0;
            // Read returns zero at the end of the current entry, so only this entry's bytes are
            // copied, and the caller's loop can then move to the next entry.
            while ((readCount = zis.Read(buffer, 0, buffer.Length)) > 0)
            {
                fileS.Write(buffer, 0, readCount);
            }
        }
    }
    /// <summary>
    /// 压缩成zip
    /// </summary>
    /// <param name="sourceFolder"></param>
    /// <param name="destPath"></param>
    public static void ZipFile(string sourceFolder, string destPath)
    {
        // Zip cuts entry names at the last backslash of sourceFolder, so a trailing separator is
        // needed here. For C:\data\ the cut falls after index 7, so C:\data\sub\a.txt is stored as
        // sub\a.txt.
        if (sourceFolder[sourceFolder.Length - 1] != Path.DirectorySeparatorChar)
            sourceFolder += Path.DirectorySeparatorChar;
        string parentDir = Path.GetDirectoryName(destPath);

        if (!Directory.Exists(parentDir))
        {
            Directory.CreateDirectory(parentDir);
        }
        ZipOutputStream outStream = new ZipOutputStream(File.Open(destPath, FileMode.Create));

        outStream.SetLevel(6);//压缩程度0-9
        Zip(sourceFolder, outStream, sourceFolder);
        // Finish writes the central directory before Close releases the file, so this order must
        // be kept.
        outStream.Finish();
        outStream.Close();
    }

    /// <summary>
    /// 压缩文件
    /// </summary>
    /// <param name="sourceFolder"></param>
    /// <param name="zos"></param>
    /// <param name="staticFolder"></param>
    public static void Zip(string sourceFolder, ZipOutputStream zos, string staticFolder)
    {
        ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();

        // Subfolders are recursed into with the same staticFolder, so every entry name stays
        // relative to the top folder; empty folders add no entry.
        string[] filesystemEntries = Directory.GetFileSystemEntries(sourceFolder);
        foreach (string file in filesystemEntries)
        {
            if (Directory.Exists(file))
            {
                Zip(file, zos, staticFolder);
            }
            else
            {
                // Each file is read whole into memory so its size and CRC can be set on the entry
                // before PutNextEntry writes the header.
                FileStream fs = File.OpenRead(file);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);

                ZipEntry entry = new ZipEntry(file.Substring(staticFolder.LastIndexOf("\\") + 1));
                entry.DateTime = DateTime.Now;
                entry.Size = fs.Length;
                fs.Close();
                crc.Reset();
                crc.Update(buffer);
                entry.Crc = crc.Value;
                zos.PutNextEntry(entry);

                zos.Write(buffer, 0, buffer.Length);
            }
        }
    }

    /// <summary>
    /// 功能：压缩文件夹（包括其子文件夹）
    /// </summary>
    /// <param name="inputFolderPath">需要压缩的文件夹名（绝对路径）</param>
    /// <param name="outputPathAndFile">需要生成的压缩包名（生成在被压缩的文件夹中，带.zip后缀）</param>
    /// <param name="password">压缩包密码（如果不需要密码传入空字符串或null）</param>
    /// <returns></returns>
    public static void ZipFilesByPassword(string inputFolderPath, string outputPathAndFile, string password)
    {
        // The file list is gathered before the archive is created inside the input folder, so the
        // new zip file is not listed in itself.
        ArrayList ar = GenerateFileList(inputFolderPath); //generate file list
        // The parent path length plus one for the separator is trimmed from each path, so entry
        // names start with the input folder's own name. For C:\work\data the parent C:\work is 7
        // characters, and C:\work\data\a.txt becomes data\a.txt.
        int TrimLength = (Directory.GetParent(inputFolderPath)).ToString().Length;
        //  find number of chars to remove     //from orginal file path
        TrimLength += 1; //remove '\'
        ZipOutputStream ZipStream = new ZipOutputStream(File.Create(inputFolderPath+ @"\" + outputPathAndFile)); //create zip stream
        // A null or empty password leaves the archive unencrypted.
        if (password != null && password != String.Empty)
            ZipStream.Password = password;
        ZipStream.SetLevel(9); //压缩质量和压缩速度的平衡点
        byte[] buffer;
        ZipEntry entry;
        foreach (string file in ar)
        {
            string tempfile = file.Remove(0, TrimLength);
            //remove paramter dir 
            entry = new ZipEntry(tempfile);
            ZipStream.PutNextEntry(entry);

            // Paths ending in / mark empty folders from GenerateFileList and get an entry with no
            // data.
            if (!file.EndsWith("/"))
            {
                FileStream fs = File.OpenRead(file);
                buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                ZipStream.Write(buffer, 0, buffer.Length);
                fs.Close();
            }
        }
        ZipStream.Finish();
        ZipStream.Close();
    }
    /// <summary>
    /// 递归遍历目录
    /// </summary>
    /// <param name="Dir">目录路径</param>
    /// <returns>arraylist</returns>
    private static ArrayList GenerateFileList(string Dir)
    {

        string[] pathList = Directory.GetDirectories(Dir);
        ArrayList fils = new ArrayList();
        // A folder's own files come first, then its subfolders in depth-first order. Only a folder
        // with neither files nor subfolders is recorded, as its path with a trailing /, so empty
        // branches still appear in the archive.
        bool Empty = true;

        foreach (string file in Directory.GetFiles(Dir))
        {
            //add current directory file path
            fils.Add(file);
            Empty = false;
        }
        if (Empty)
        {
            //empty file path
            if (Directory.GetDirectories(Dir).Length == 0)
            {
                //记录空的文件路径
                fils.Add(Dir + "/");
            }
        }
        foreach (string file in pathList)
        {
            //add arr
            foreach (object obj in GenerateFileList(file))
            {

                fils.Add(obj);
            }
        }
        return fils; //返回给调用者
    }


    /// <summary>
    /// 解压ZIP带密码格式
    /// </summary>
    /// <param name="zipPathAndFile">压缩包完整路径</param>
    /// <param name="outputFolder">要解压到的目录</param>
    /// <param name="password">压缩包密码</param>
    /// <param name="deleteZipFile">是否删除压缩包</param>
    /// <returns></returns>
    public static void UnZipFilesByPassword(string zipPathAndFile, string outputFolder, string password, bool deleteZipFile)
    {
        ZipInputStream s = new ZipInputStream(File.OpenRead(zipPathAndFile));
        if (password != null && password != String.Empty)
            s.Password = password;
        ZipEntry theEntry;
        while ((theEntry = s.GetNextEntry()) != null)
        {
            string directoryName = outputFolder;
            string fileName = Path.GetFileName(theEntry.Name);

            //生成解压目录
            if (directoryName != "")
            {
                // outputFolder is passed to CreateDirectory for every entry; after the first, the
                // folder exists and the call changes nothing.
                Directory.CreateDirectory(directoryName);
            }
            if (fileName != String.Empty)
            {
                // Any entry whose name contains .ini anywhere is skipped, as are directory
                // entries, whose file name is empty.
                if (theEntry.Name.IndexOf(".ini") < 0)
                {
                    // The entry's own subfolders are kept under outputFolder, and a backslash
                    // followed by a space loses the space, so out\ a.txt becomes out\a.txt.
                    string fullPath = (directoryName + "\\" + theEntry.Name).Replace("\\ ", "\\"); ;   //directoryName+"\"+theEntry.Name这里是保持原来的压缩文件内的目录  
                    EnsureInsideFolder(fullPath, directoryName);
                    string fullDirPath = Path.GetDirectoryName(fullPath);
                    if (!Directory.Exists(fullDirPath))
                    {
                        Directory.CreateDirectory(fullDirPath);
                    }
                    // Existing files are overwritten, unlike in UnZip2.
                    FileStream streamWriter = File.Create(fullPath);
                    int size = 2048;
                    byte[] data = new byte[2048];
                    while (true)
                    {
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                            streamWriter.Write(data, 0, size);
                        else
                            break;
                    }
                    streamWriter.Close();
                }
            }
        }
        s.Close();
        // The archive is deleted only after the input stream is closed, since the open read handle
        // would block the delete.
        if (deleteZipFile)
            File.Delete(zipPathAndFile); //解压后直接删除压缩包
    }

    /// <summary>
    /// 确认解压路径位于目标文件夹内
    /// </summary>
    /// <param name="path">解压路径</param>
    /// <param name="baseFolder">目标文件夹</param>
    private static void EnsureInsideFolder(string path, string baseFolder)
    {
        // Both paths are resolved to absolute form with one trailing backslash and compared
        // case-insensitively; the shared trailing backslash stops C:\outer\x from matching a base
        // of C:\out. An entry name like ..\x.txt under C:\out resolves to C:\x.txt and throws
        // InvalidDataException.
        string basePath = Path.GetFullPath(baseFolder + "\\");
        string fullPath = Path.GetFullPath(path).TrimEnd('\\') + "\\";
        if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("压缩包条目路径不在目标文件夹内: " + path);
    }
}
