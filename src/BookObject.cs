/*
 * Loads one downloaded picture book from its data.txt into two parallel lists, audio file names
 * and page texts, indexed by page, plus the header's name and feature. The constructor reads the
 * file once. If the file is missing, the book keeps empty lists and an empty name and feature.
 * Recording progress uses the same zero-based page positions as those lists, so ReadAllRecordEnd
 * checks one entry per audio line.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 当前阅读的绘本：读取已下载绘本包 PackagePath/绘本ID/data.txt，并记录每页录音进度。
/// data.txt 第一行为头信息，以空格分隔：第一个词为绘本ID（不读取），其余为 key=value，
/// 如 "b1 name=小猫钓鱼 cover=cover.png feature=audio_read version=3"；不含'='的词接在前一个值后面（书名可含空格）。
/// 之后每行一页："音频文件名 页面文字"（第一个空格前为音频文件名，其余为文字），空行跳过。
/// </summary>
public class BookObject
{
    public string bookID;
    public string bookName = string.Empty;
    public string feature = string.Empty;

    /// <summary>
    /// 按页顺序的音频文件名与对应文字
    /// </summary>
    private List<string> audioList = new List<string>();
    /// <summary>
    /// Always the same length as audioList, because a line with no space adds an empty text and
    /// keeps the two aligned.
    /// </summary>
    private List<string> textList = new List<string>();

    /// <summary>
    /// 页码（从0开始，与音频顺序一致）→ 录音进度（0-100）
    /// </summary>
    private Dictionary<int, int> recordProgressDic = new Dictionary<int, int>();

    public BookObject(string bookId)
    {
        bookID = bookId;

        string configPath = Path.Combine(FileManager.PackagePath, string.Format("{0}/data.txt", bookId));
        if (!FileManager.FileExists(configPath))
        {
            DebugLogManager.DebugInfo("绘本包不存在：" + configPath);
            return;
        }

        // Splits on '\n' and trims each line's trailing '\r', so files with either line ending
        // parse the same. An empty file still yields one empty header line.
        string[] lines = FileManager.ReadText(configPath).Split('\n');
        ReadHead(lines[0].TrimEnd('\r'));
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Trim().Length == 0)
            {
                continue;
            }
            // Example: "p1.mp3 Hello world" gives audio "p1.mp3" and text "Hello world", while a
            // line holding only "p2.mp3" gives that audio and an empty text.
            int index = line.IndexOf(' ');
            if (index < 0)
            {
                audioList.Add(line);
                textList.Add(string.Empty);
            }
            else
            {
                audioList.Add(line.Substring(0, index));
                textList.Add(line.Substring(index + 1));
            }
        }
    }

    /// <summary>
    /// 解析头信息的 key=value
    /// </summary>
    private void ReadHead(string headStr)
    {
        var headDic = new Dictionary<string, string>();
        string lastKey = null;
        string[] headInfo = headStr.Split(' ');
        // Index 0, the book ID, is skipped. Example: "b1 name=Big Cat cover=c.png" gives the name
        // "Big Cat", because "Cat" has no '=' and is appended to the previous key's value with a
        // space. Words before the first key are dropped, and a word that begins with '=' counts as
        // a continuation.
        for (int i = 1; i < headInfo.Length; i++)
        {
            int index = headInfo[i].IndexOf('=');
            if (index > 0)
            {
                lastKey = headInfo[i].Substring(0, index);
                headDic[lastKey] = headInfo[i].Substring(index + 1);
            }
            else if (lastKey != null)
            {
                headDic[lastKey] += " " + headInfo[i];
            }
        }

        if (headDic.ContainsKey("name"))
        {
            bookName = headDic["name"];
        }
        if (headDic.ContainsKey("feature"))
        {
            feature = headDic["feature"];
        }
    }

    /// <summary>
    /// 按页顺序的全部音频文件名
    /// </summary>
    public List<string> GetAllAudio()
    {
        // Returns a copy, so callers cannot change the stored page order.
        return new List<string>(audioList);
    }

    /// <summary>
    /// 音频文件名 → 该页文字
    /// </summary>
    public Dictionary<string, string> GetAllAudioDic()
    {
        var audioDic = new Dictionary<string, string>();
        for (int i = 0; i < audioList.Count; i++)
        {
            // If two pages share an audio name, the text of the later page wins.
            audioDic[audioList[i]] = textList[i];
        }
        return audioDic;
    }

    /// <summary>
    /// 记录某页的录音进度
    /// </summary>
    public void UpdateRecordProgress(int pageIndex, int progress)
    {
        recordProgressDic[pageIndex] = progress;
    }

    /// <summary>
    /// 每一页的录音进度都达到100时为true
    /// </summary>
    public bool ReadAllRecordEnd()
    {
        for (int i = 0; i < audioList.Count; i++)
        {
            int progress;
            // A page with no recorded progress counts as unfinished. A book with no pages returns
            // true.
            if (!recordProgressDic.TryGetValue(i, out progress) || progress < 100)
            {
                return false;
            }
        }
        return true;
    }
}
