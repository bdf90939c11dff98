/*
 * Builds the app's storage folders under Unity's persistent data path and wraps basic file input
 * and output. Each path property is recomputed on every read, and Init creates all five folders.
 * The helpers save, delete, hash and list files inside those folders.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 本地文件管理：各类文件目录与读写
/// </summary>
public static class FileManager
{
    /// <summary>
    /// 绘本资源包目录，每本绘本一个以绘本ID命名的文件夹
    /// </summary>
    public static string PackagePath { get { return Path.Combine(Application.persistentDataPath, "Package"); } }

    /// <summary>
    /// 临时文件目录（安装包等）
    /// </summary>
    public static string TempPath { get { return Path.Combine(Application.persistentDataPath, "Temp"); } }

    /// <summary>
    /// 绘本录音目录：绘本ID/页码.mp3
    /// </summary>
    public static string RecordPath { get { return Path.Combine(Application.persistentDataPath, "Record"); } }

    /// <summary>
    /// 配音录音目录：视频ID/句子序号.mp3（录音插件写入）
    /// </summary>
    public static string DubbingMp3Path { get { return Path.Combine(Application.persistentDataPath, "DubbingMp3"); } }

    /// <summary>
    /// 配音压缩包目录
    /// </summary>
    public static string DubbingAudioZIPPath { get { return Path.Combine(Application.persistentDataPath, "DubbingZIP"); } }

    /// <summary>
    /// 创建各个目录
    /// </summary>
    public static void Init()
    {
        foreach (string path in new[] { PackagePath, TempPath, RecordPath, DubbingMp3Path, DubbingAudioZIPPath })
        {
            // CreateDirectory does nothing when the folder already exists, so Init can run on
            // every start.
            Directory.CreateDirectory(path);
        }
    }

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    public static string ReadText(string path)
    {
        return File.ReadAllText(path);
    }

    /// <summary>
    /// 保存文件，目录不存在时先创建
    /// </summary>
    public static void SaveFile(string path, byte[] data)
    {
        // Creating the parent first lets callers write into folders such as Temp without checking
        // them.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    public static void DeleteFile(string path)
    {
        // Checked first so that deleting a file that is not there does nothing.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// 文件的MD5（小写十六进制）
    /// </summary>
    public static string GetMD5HashFromFile(string path)
    {
        using (var md5 = MD5.Create())
        using (var stream = File.OpenRead(path))
        {
            var sb = new StringBuilder();
            foreach (byte b in md5.ComputeHash(stream))
            {
                // Each of the 16 hash bytes becomes two lowercase hex digits, giving a
                // 32-character string; callers comparing it with Equals must use the same case.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 目录下的文件名（不含路径）；目录不存在时为空
    /// </summary>
    public static List<string> GetFileNamesFromDirectory(string path)
    {
        var names = new List<string>();
        if (Directory.Exists(path))
        {
            foreach (string file in Directory.GetFiles(path))
            {
                names.Add(Path.GetFileName(file));
            }
            // Ordinal order compares characters, not numbers, so 10.mp3 sorts before 2.mp3.
            names.Sort(System.StringComparer.Ordinal);
        }
        return names;
    }
}
