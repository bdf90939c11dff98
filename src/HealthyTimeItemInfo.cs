/*
 * One key of a number pad. SetInfo gives the key its digit and its owning view; a click passes
 * that digit to the view's GetUserInputResult, unless the view has turned clicks off.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthyTimeItemInfo : MonoBehaviour {
    HealthyTimeView healthyTimeView;
    Text NumText;
    Button NumBtn;
    int Num;
    bool IsInit;
    bool IsClick = true;

    void Init() {
        // The guard means the listener is added only once, even though SetInfo may be called many
        // times.
        if (!IsInit) {
            NumText = transform.Find("Text").GetComponent<Text>();
            NumBtn = this.GetComponent<Button>();
            NumBtn.onClick.AddListener(OnClickNumBtn);
            IsInit = true;
        }
    }
    public void SetInfo(int num,HealthyTimeView view) {
        Init();
        Num = num;
        healthyTimeView = view;
        NumText.text = Num.ToString();
    }
    void OnClickNumBtn() {
        if (IsClick)
        {
            healthyTimeView.GetUserInputResult(Num);
        }
    }
    public void SetIsClick(bool isclick) {
        IsClick = isclick;
    }

}
