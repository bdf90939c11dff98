// Stand-in for SuperScrollView's demo ListItem0 and LoadingTipStatus (2.x demo scripts), a plain
// stand-in written from its callers, not the vendor's code: the loading-tip row of the pull-to-load-more
// lists, a root holding a text, an arrow and a waiting icon.
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    /// <summary>The loading tip's state: hidden, "release to load more", loading.</summary>
    public enum LoadingTipStatus
    {
        None,
        WaitRelease,
        WaitLoad
    }

    public class ListItem0 : MonoBehaviour
    {
        public GameObject mRoot;
        public Text mText;
        public GameObject mArrow;
        public GameObject mWaitingIcon;

        /// <summary>
        /// What the prefab would hold: a missing mRoot is the child "mRoot", and missing mText, mArrow and
        /// mWaitingIcon are children of the root named after the field, so hiding the root hides the tip.
        /// </summary>
        void Awake()
        {
            if (mRoot == null) mRoot = transform.Find("mRoot").gameObject;
            if (mText == null) mText = mRoot.transform.Find("mText").GetComponent<Text>();
            if (mArrow == null) mArrow = mRoot.transform.Find("mArrow").gameObject;
            if (mWaitingIcon == null) mWaitingIcon = mRoot.transform.Find("mWaitingIcon").gameObject;
        }
    }
}
