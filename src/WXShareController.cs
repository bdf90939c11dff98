/*
 * Lazily created singleton that forwards share requests to OpenSDKController and passes the SDK's
 * answer on to DubbingManager.
 */
using UnityEngine;
public class WXShareController : MonoBehaviour
{




    private static WXShareController instance;

    public static WXShareController Instance
    {
        get
        {
            if (instance == null)
            {
                // AddComponent runs Awake at once, which sees instance still null and registers
                // this same component.
                var obj = new GameObject("WXConnector");
                instance = obj.AddComponent<WXShareController>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second copy destroys its whole GameObject, not just this component.
            GameObject.Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {

    }


    public void ShareURL(string url, int shareType = 0)
    {
        // shareType 1 shares to a friend (the SDK's type 3), 0 to moments (type 1); the SDK answers
        // through shareCallback.
        OpenSDKController.Instance.DubbingShare(shareType == 1 ? 3 : 1, url, string.Empty, string.Empty, string.Empty);
    }


    /// <summary>
    /// Called with the SDK's result string; the result is only logged, and DubbingManager is
    /// notified whatever it says.
    /// </summary>
    public void shareCallback(string result)
    {




        DebugLogManager.DebugInfo("ShareURL Callback = " + result);
        Singleton<DubbingManager>.Instance.ShareCallBack();

    }


}
