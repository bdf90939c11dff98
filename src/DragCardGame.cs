/*
 * Sets up the drag game and counts correct drops. The constructor positions one card object per
 * DragCard and hands each one to a DragManager along with this game. DragManager reports back
 * through DragResult and ClickCard. When the number of successful drops reaches the card count,
 * the completion callback runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BookReader
{
    /// <summary>
    /// 拖卡游戏：把每张卡片拖到它的目标上。卡片物体为cardParent的子物体（不够时复制模板"Card"），
    /// 各挂一个DragManager；卡片放对时播放它的音频（绘本包中的文件），全部放对后回调。
    /// </summary>
    public class DragCardGame : Node
    {
        private List<DragCard> cards;
        private int placedCount;
        private Action completeCallBack;

        public DragCardGame(Transform cardParent, List<DragCard> cards, Action completeCallBack)
        {
            this.cards = cards;
            this.completeCallBack = completeCallBack;
            GameObject template = cardParent.Find("Card").gameObject;
            for (int i = 0; i < cards.Count; i++)
            {
                // Existing children are reused by index, and only the missing ones are cloned from
                // the template, which is itself one of those children. Children beyond the card
                // count are left as they are.
                Transform card = i < cardParent.childCount ? cardParent.GetChild(i) : UnityEngine.Object.Instantiate(template, cardParent).transform;
                card.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(cards[i].x, cards[i].y, 0);
                card.gameObject.SetActive(true);
                DragManager dragManager = card.GetComponent<DragManager>();
                if (dragManager == null)
                {
                    dragManager = card.gameObject.AddComponent<DragManager>();
                }
                // Init is also called on reused DragManagers, so each card gets the data for its
                // new index.
                dragManager.Init(cards[i], this);
            }
        }

        /// <summary>
        /// 卡片拖放结果：放对时播放卡片音频并计数，全部放对后游戏完成
        /// </summary>
        public void DragResult(bool success, string audio)
        {
            if (!success)
            {
                return;
            }
            placedCount++;
            // The audio name is resolved inside the current book's package folder using
            // GlobalVars.BookId, then given the local-file prefix if it lacks one.
            string path = Path.Combine(FileManager.PackagePath, string.Format("{0}/{1}", GlobalVars.BookId, audio));
            if (!path.StartsWith(GlobalVars.LOCAL_FILE_STARTWITH))
            {
                path = GlobalVars.LOCAL_FILE_STARTWITH + path;
            }
            SingletonMonoBehaviour<AudioManager>.Instance.ServerAudio(path);

            // Compared with ==, so the callback runs when the count first reaches the card total.
            if (placedCount == cards.Count)
            {
                DebugLogManager.DebugInfo("拖卡游戏完成");
                completeCallBack();
            }
        }

        /// <summary>
        /// 按下卡片开始拖动：停止正在播放的音频
        /// </summary>
        public void ClickCard()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.StopAudio();
        }
    }
}
