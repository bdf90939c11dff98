/*
 * Shows a book's audio list in a loop grid and can play every clip in order. GetBookInfo must run
 * first: it calls Init, stores the clip count and lays out the grid. The order-play button starts
 * at index 0. OrderPlayAudio updates the items, looks up the clip name and text in
 * TextReadController and requests the clip from AudioManager. The callback passed to that request
 * stores the clip length in duration. Update then waits until the time since startTime passes that
 * length, moves to the next index, and after the last clip resets all items and the play state.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 绘本列表click.
/// </summary>
public class TextReadView : MonoBehaviour
{
    Text BookName;
    Button ReturnBtn;
    Button OrderPlayer;
    UILoopGrid mUILoopGrid;
    /// <summary>
    /// Guards Init so the lookups and listener registration happen once; adding the listeners twice
    /// would make each click run its handler twice.
    /// </summary>
    bool IsInit = false;
    int AudioIndex = 0;
    string audioName;    //音频名称
    string pageDesc;    //音频文字
    /// <summary>
    /// Zero means the current clip's length is not known yet. Update skips its check while it is
    /// zero, so the next clip waits for the ServerAudio callback to set it.
    /// </summary>
    float duration = 0;
    float startTime = 0;
    public bool IsOrderPlaying = false;
    int AudioCount = 0;

    float ElapsedTime
    {
        get
        {
            return Time.time - startTime;
        }
    }

    void Init()
    {
        if (!IsInit)
        {
            BookName = transform.Find("Title").GetComponent<Text>();
            ReturnBtn = transform.Find("ReturnBtn").GetComponent<Button>();
            OrderPlayer = transform.Find("OrderPlay").GetComponent<Button>();
            mUILoopGrid = transform.GetComponentInChildren<UILoopGrid>();
            ReturnBtn.onClick.AddListener(OnClickReturnBtn);
            OrderPlayer.onClick.AddListener(OnClickOrderPlay);
            IsInit = true;
        }
    }

	void OnClickReturnBtn()
	{
        SingletonMonoBehaviour<MethodManager>.Instance.LoadSceneManager(GlobalVars.SCANNER_SCENE, true, false);
	}

	private void Update()
	{
        if (IsOrderPlaying)
		{
            // Example: a clip starts at startTime 10 with duration 4.5. At Time.time 14.6 the
            // elapsed time is 4.6, which is greater than 4.5. Duration is zeroed first so this
            // block runs once per clip.
            if (ElapsedTime > duration && duration != 0)
			{
                duration = 0;
                OrderPlayComplete();
			}
		}
	}

	public void GetBookInfo(string bookName,int count)
    {
        Init();
        AudioCount = count;
        BookName.text = bookName;
        ShowBookAudioInfo(count);
    }


    void ShowBookAudioInfo(int count)
    {
        DebugLogManager.DebugInfo("绘本音频列表數量：" + count);

        mUILoopGrid.Initialize(count, 1, 0, 45, 4);
    }

    /// <summary>
    /// Resets the state and progress of every child item in the grid; called once the whole
    /// sequence has finished.
    /// </summary>
    public void PlayAudioDeal()
    {
        int childCount = mUILoopGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            TextReadItemInfo info = mUILoopGrid.transform.GetChild(i).GetComponent<TextReadItemInfo>();
            info.StateInit();
            info.InitProcess();
        }
    }

    /// <summary>
    /// Resets each child item's progress and passes it the index that is now playing.
    /// </summary>
    public void PlayState()
    {
        int childCount = mUILoopGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            TextReadItemInfo info = mUILoopGrid.transform.GetChild(i).GetComponent<TextReadItemInfo>();
                info.InitProcess();
                info.OrderPlay(AudioIndex);
        }
    }

	void OnClickOrderPlay()
	{	
        //顺序播放
        if (!IsOrderPlaying)
        {
            // Presses while a sequence is playing skip this block, so a running sequence is never
            // restarted midway.
            IsOrderPlaying = true;
            AudioIndex = 0;
            OrderPlayAudio();
        }

	}

	//顺序播放当前音频完成
	void OrderPlayComplete()
	{
        AudioIndex += 1;
        // With AudioCount 3, indexes 0, 1 and 2 play. After index 2 the increment gives 3, which
        // fails this test, so the sequence ends.
        if (AudioIndex < AudioCount)
        {
            OrderPlayAudio();
        }
        else
        {
            AudioIndex = 0;
            IsOrderPlaying = false;
            duration = 0;
            PlayAudioDeal();
            DebugLogManager.DebugInfo("全部播放完成！");
        }
	}

    //顺序播放音频
    void OrderPlayAudio()
    {
        PlayState();
        // AudioIndex must be a valid index into audioList, and the name found there must be a key
        // in audioDic.
        audioName = TextReadController.Instance.audioList[AudioIndex];
        pageDesc = TextReadController.Instance.audioDic[audioName];
        // The timer starts when the request is made, not when the callback sets duration.
        startTime = Time.time;
        AudioManager.Instance.ServerAudio(GetAudioLocalUrl(), () =>{ waitEnd(); }, false);
    }

    string GetAudioLocalUrl()
	{
        string path = System.IO.Path.Combine(FileManager.PackagePath, string.Format("{0}/{1}", GlobalVars.BookId, audioName));

        // The prefix is added only when it is missing, so a path that already has it is not
        // prefixed twice.
        if (!path.StartsWith(GlobalVars.LOCAL_FILE_STARTWITH))
        {
            path = GlobalVars.LOCAL_FILE_STARTWITH + path;
        }

		return path;
	}

	void waitEnd()
    {
        duration = AudioManager.Instance.AudioLengh();
    }
    
}
