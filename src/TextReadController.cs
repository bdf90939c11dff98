/* 点读功能控制器 */

using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System;

public class TextReadController : SingletonMonoBehaviour<TextReadController>
{
    TextReadView view;

    public List<string> audioList = new List<string>();
    public Dictionary<string, string> audioDic = new Dictionary<string, string>();

    void Awake()
    {
        // The book is built in Awake so it exists before Start reads it.
        GlobalVars.currReadBook = new BookObject(GlobalVars.BookId);

        view = transform.Find("UI_TextRead").GetComponent<TextReadView>();
    }

    void Start()
    {
        // TextReadItemInfo rows index audioList by row number and look up each file's page text in
        // audioDic.
        audioList = GlobalVars.currReadBook.GetAllAudio();
        audioDic = GlobalVars.currReadBook.GetAllAudioDic();
        Debug.Log(audioList.Count+"===="+audioDic.Count);

        view.GetBookInfo(GlobalVars.currReadBook.bookName,audioDic.Count);
    }
}
