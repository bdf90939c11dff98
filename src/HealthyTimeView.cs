/*
 * Runs a timed multiplication check. Two random digits from 0 to 9 are shown, and the user taps
 * number keys to build the product. When the typed text reaches the product's digit count, the
 * keys lock; after one second the answer is judged. A correct answer closes the panel, while a
 * wrong one shows an error and deals a new question. A 300-second countdown closes the panel when
 * it runs out. OnDisable records the real time in HealythTimeModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HealthyTimeView : MonoBehaviour {
    GameObject NumObj;
    GameObject QuestionObj;
    int[] RandomArray = new int[2];
    Text Num1, Num2;
    Text Result;
    Text ShowTime;
    /// <summary>
    /// The countdown is in seconds; 300 is shown as 05:00.
    /// </summary>
    float timer = 300;

    #region//Ini
    void Awake() {
        NumObj = transform.Find("NumObj").gameObject;
        QuestionObj = transform.Find("QuestionObj").gameObject;
        Num1 = QuestionObj.transform.Find("num1/Text").GetComponent<Text>();
        Num2 = QuestionObj.transform.Find("num2/Text").GetComponent<Text>();
        Result = QuestionObj.transform.Find("result/Text").GetComponent<Text>();
        ShowTime = transform.Find("ShowTime").GetComponent<Text>();
        InitNumObjData();
    }
    void OnEnable() {
        GetRandomNum();
        InitTime();
        // A panel closed during the judging wait left the keys locked.
        UpdateClickState(true);
    }
    void OnDisable()
    {
        // Real time since startup is stored, and IsUpdateTime is set, each time the panel is
        // hidden, whatever the reason for hiding it.
        Singleton<HealythTimeModel>.Instance.StartTime = Time.realtimeSinceStartup;
        Singleton<HealythTimeModel>.Instance.IsUpdateTime = true;
    }
    #endregion
    #region//方法
    void InitTime() {
        timer = 300;
        UpdateTime();
    }
    void UpdateTime() {
        // With a timer of at most 300, the hour is always 0 and is not shown. For example, 125.7
        // truncates to 125, giving minute 2 and second 5, shown as "02:05".
        int hour = (int)timer / 3600;
        int minute = ((int)timer - hour * 3600) / 60;
        int second = (int)timer - hour * 3600 - minute * 60;
        ShowTime.text = TimeStrDeal(minute)+ ":" + TimeStrDeal(second);
    }
    string TimeStrDeal(int num) {
        // Only values from 0 to 9 get a leading zero.
        if (num>=0 && num <10) {
            return "0" + num.ToString();
        }
        else{
            return num.ToString();
        }
    }
    void InitNumObjData() {
        int NumObjChildCount = NumObj.transform.childCount;
        for (int i = 0; i < NumObjChildCount; i++) {
            Transform NumItem = NumObj.transform.GetChild(i);
            HealthyTimeItemInfo item = NumItem.GetComponent<HealthyTimeItemInfo>();
            if (item == null)
            {
                item = NumItem.gameObject.AddComponent<HealthyTimeItemInfo>();
            }
            // The child index becomes the key's digit, so the order of the children under NumObj
            // decides which number each key enters.
            item.SetInfo(i, this);
            item.SetIsClick(true);

        }
    }
    void Update() {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            UpdateTime();
        }
        else {
            // When time runs out, the panel is closed and the timer is reset to 300. The camera
            // call here always runs, unlike the layer-checked call in WaitResult.
            SingletonMonoBehaviour<MethodManager>.Instance.MainCameraState(true, false);
            Singleton<PanelManager>.Instance.ClosePanel(PanelPath.READ_HEALTH_TIPS);
            InitTime();
        }
    }
    void UpdateClickState(bool state) {
        int NumObjChildCount = NumObj.transform.childCount;
        for (int i = 0; i < NumObjChildCount; i++)
        {
            Transform NumItem = NumObj.transform.GetChild(i);
            HealthyTimeItemInfo item = NumItem.GetComponent<HealthyTimeItemInfo>();
            item.SetIsClick(state);
        }
    }
    int RandomNum() {
        // The upper bound is exclusive, so each operand is between 0 and 9.
        return UnityEngine.Random.Range(0, 10);
    }
    void GetRandomNum() {
        for (int i = 0; i < 2; i++)
        {
            RandomArray[i] = RandomNum();
        }
        Num1.text = RandomArray[0].ToString();
        Num2.text = RandomArray[1].ToString();
        Result.text = string.Empty;
    }
    int GetCorrectResult() {
        return RandomArray[0] * RandomArray[1];
    }
    /// <summary>
    /// This is the number of digits to wait for. For example, 7 times 8 is 56, which is 2 digits,
    /// and 0 times 5 is 0, which is 1 digit.
    /// </summary>
    int GetResultLenght() {
        return GetCorrectResult().ToString().Length;
    }
    public void GetUserInputResult(int num) {
        Result.text +=  num.ToString();
        // Digits are added one at a time, so the length always passes through this exact value and
        // judging starts on that key press.
        if (Result.text.Length == GetResultLenght())
        {
            UpdateClickState(false);
            StartCoroutine(WaitResult());
        }
        else
        {
            UpdateClickState(true);
        }
    }
    IEnumerator WaitResult() {
        yield return new WaitForSeconds(1);
        UpdateClickState(true);
        DebugLogManager.DebugInfo(int.Parse(Result.text)+"==="+ GetCorrectResult());
        // A leading zero can never match. For example, for 9 times 5 the input "05" parses as 5,
        // not 45, and is judged wrong.
        if (int.Parse(Result.text) == GetCorrectResult())
        {
            DebugLogManager.DebugInfo("面板关闭==" + Singleton<PanelManager>.Instance.PanelLayer);
            // The camera state is only changed when PanelLayer is 1.
            if (Singleton<PanelManager>.Instance.PanelLayer == 1)
            {
                SingletonMonoBehaviour<MethodManager>.Instance.MainCameraState(true, false);
            }
            Singleton<PanelManager>.Instance.ClosePanel(PanelPath.READ_HEALTH_TIPS);
        }
        else {
            SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo("结果错误，请重新输入！");
            // Dealing a new question also clears the typed answer.
            GetRandomNum();
        }
    }
    #endregion
}
