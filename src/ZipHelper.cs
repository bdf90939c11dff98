/*
 * Builds a zip from the top-level files of one folder; subfolders are not included. It creates the
 * target's directory, deletes any old zip, and adds each file under its bare name. Any exception
 * is logged and onSuccess is skipped. The callback runs only after the using block has closed the
 * archive.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace BookReader
{
    /// <summary>
    /// 压缩工具
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// 把文件夹里的文件压成一个zip（已有同名zip则覆盖），成功后回调；失败只打日志
        /// </summary>
        public static void ZipCreateMuilFiles(string folderPath, string zipPath, Action onSuccess)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(zipPath));
                if (File.Exists(zipPath))
                {
                    File.Delete(zipPath);
                }
                using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                {
                    string[] files = Directory.GetFiles(folderPath);
                    // Ordinal sorting makes the entry order independent of how the file system
                    // lists files.
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        zip.CreateEntryFromFile(file, Path.GetFileName(file));
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("压缩失败 " + folderPath + " : " + e.Message);
                return;
            }
            if (onSuccess != null)
            {
                onSuccess();
            }
        }
    }
}
