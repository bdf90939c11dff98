/*
 * Score result popup for a dubbing. SetInfo fills the user name, avatar and scores, shows the
 * previous score, and half a second later shows the new one. When the new score is higher, Update
 * counts the shown number up by one until it matches, then shows what share of others was beaten.
 * Close leaves for the scanner scene.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DubbingHeighScoreView : MonoBehaviour
{
    CircleImage Icon;
    Text LastScore;
    Text CurScore;
    Button Save;
    Button Close;
    Text Desc;
    Text Name;

    int lastScore;
    int curScore;
    string OverRate;

    private void Awake()
    {
        Icon = transform.FindChild("CUserIcon").GetComponent<CircleImage>();
        LastScore = transform.FindChild("LastScore").GetComponent<Text>();
        CurScore = transform.FindChild("CurScore").GetComponent<Text>();
        Save = transform.FindChild("Save").GetComponent<Button>();
        Close = transform.FindChild("Close").GetComponent<Button>();
        Desc= transform.FindChild("Desc").GetComponent<Text>();
        Name= transform.FindChild("Name").GetComponent<Text>();

        Save.onClick.AddListener(OnClickSave);
        Close.onClick.AddListener(OnClickClose);
    }

    public void SetInfo(int last,int cur,string overRate)
    {
        Name.text = GlobalVars.UserDatas.Name;
        Icon.sprite = Singleton<DubbingModel>.Instance.UserIcon;
        OverRate = overRate;
        lastScore = last;
        curScore = cur;
        ShowEffect();
        // OnClickSave runs straight away here, asking RecognizeVoice for the audio path and hiding
        // Desc before the count-up starts.
        OnClickSave();
    }

    private void OnDisable()
    {
        // Hiding both score labels lets the next SetInfo reveal them again in order.
        LastScore.gameObject.SetActive(false);
        CurScore.gameObject.SetActive(false);
    }

    #region 数字动画效果
    private void ShowEffect()
    {
        LastScore.text = lastScore + "";
        LastScore.gameObject.SetActive(true);
        StartCoroutine(Wait());
    }
    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.5f);
        NowScoreEft();
    }
    private void NowScoreEft()
    {
        // A higher new score counts up from the old one; any other shows as it is.
        CurScore.text = (lastScore < curScore ? lastScore : curScore) + "";
        CurScore.gameObject.SetActive(true);
        IsShowNewScore = true;
    }

    bool IsShowNewScore;
    float AddTime;
    bool IsEnd;
    private void Update()
    {
        if (IsShowNewScore)
        {
            // Frame time builds up in AddTime until it passes 0.03 s, then one step is taken and
            // the timer restarts. At 60 fps two frames add about 0.033 s and the third takes the
            // step, so going from 80 to 85 takes about fifteen frames.
            if (AddTime <= 0.03f)
            {
                AddTime += Time.deltaTime;
                return;
            }
            else
            {
                // If the new score is not higher, the first pass here goes straight to the
                // message.
                if (lastScore < curScore)
                {
                    lastScore++;
                    CurScore.text = lastScore + "";
                    AddTime = 0;
                }
                else
                {
                    IsEnd = true;
                    IsShowNewScore = false;
                    AddTime = 0;
                    Desc.text = "打败了全国" + OverRate + "%的宝宝，立即保存吧";
                    Desc.gameObject.SetActive(true);
                    Debug.Log("显示了Desc信息==="+Desc.text+"@===="+ Desc.gameObject.activeInHierarchy);
                }
            }
        }
    }
    #endregion

    #region 点击事件
    private void OnClickSave()
    {
        RecognizeVoice.Instance.NeedAudioPath();
        Desc.gameObject.SetActive(false);
        IsEnd = false;
    }
    private void OnClickClose()
    {
        Desc.gameObject.SetActive(false);
        Singleton<PanelManager>.Instance.ClosePanel(74);
        MethodManager.Instance.LoadSceneManager(GlobalVars.SCANNER_SCENE);
        IsEnd = false;
    }
    #endregion
}
