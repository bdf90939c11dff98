/*
 * Fills a fixed pool of pre-built grid children with BookZIPItem tiles each time the screen is
 * enabled, reading the books from GlobalVars.bookList. The first book supplies the title and the
 * background cover. The cover's download callback stores the sprite and texture size in
 * DownloadModel, where the tiles read them on a tap. The content height is shrunk when there are
 * fewer books than pooled slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;



public class BookZIPView : MonoBehaviour {

	private Image BGIcon;										//背景Icon
	private ScrollRect ScrollViewObj;							//ScrollView组件
	private GridLayoutGroup ContentGrid;						//Content组件
	private RectTransform ContentRect;
	private Text Title;											//标题
	private Button Return;										//返回按钮

	/// <summary>
	/// Pool size, read once in Awake; a list longer than this is rejected.
	/// </summary>
	private int ItemCount;										//Content里有多少个Item
	private float InitContentHeight;							//Content初始的高度
	private float ItemHeigh;									//每个Item的高度

	private float CurTexureWidth;
	private float CurTextureHeight;

	void Awake()
	{
		//初始化组件
		BGIcon = transform.FindChild ("BGIcon").GetComponent<Image> ();
		ScrollViewObj = transform.FindChild ("Scroll View").GetComponent<ScrollRect> ();
		ContentGrid = ScrollViewObj.transform.FindChild ("Viewport/Content").GetComponent<GridLayoutGroup> ();
		ContentRect = ContentGrid.GetComponent<RectTransform> ();
		Title = transform.FindChild ("TitleBG/Title").GetComponent<Text>();
		Return = transform.FindChild ("Return").GetComponent<Button> ();

		ItemCount = ContentGrid.transform.childCount;
		Return.onClick.AddListener (OnClickReturn);

		InitContentHeight = ContentRect.sizeDelta.y;
		ItemHeigh = ContentGrid.cellSize.y;

		//初始化界面控制单例
		SingletonMonoBehaviour<CanvasSizeManager>.Instance.Init ();

		// The group-course prompt plays once. The flag is cleared so later openings play the
		// default select-book audio.
		if (!GlobalVars.IsPlayListSockAudio) {

			SingletonMonoBehaviour<MethodManager>.Instance.AudioLanguage ("Audio/NewFunction/selectbookreadcn", "Audio/NewFunction/selectbookreaden", null);
		} else {

			// 播放分组优选课提示音频
			SingletonMonoBehaviour<MethodManager>.Instance.AudioLanguage ("Audio/NewFunction/groupsockcn", "Audio/NewFunction/groupsocken", null);
			GlobalVars.IsPlayListSockAudio = false;
		}

	}

	void OnEnable()
	{
		ShowUpdate (GlobalVars.bookList);
	}

	private void InitContentItem()
	{
		for (int i = 0; i < ItemCount; i++) {
			ContentGrid.transform.GetChild (i).gameObject.SetActive (false);
		}
	}

	private void SetContentRect(int count)
	{
		// Shrinks by half the unused slots, rounded down, in cell heights, always measured from
		// the initial height so repeated calls do not stack. For example, 10 slots and 5 books
		// give temp 5 and TempCount 2, so the height becomes InitContentHeight minus 2 cell
		// heights. With at least as many books as slots, the height is left as it is.
		int temp = ItemCount - count;
		if (temp > 0) {
			int TempCount = 0;
			if (temp % 2 == 0) {
				TempCount = temp / 2;
			} else {
				TempCount = (temp - 1) / 2;
			}
			ContentRect.sizeDelta = new Vector2 (ContentRect.sizeDelta.x, InitContentHeight - ItemHeigh * TempCount);
		}
	}

	private void ShowUpdate(JArray info)
	{
		// info needs at least one element. Element 0 alone sets the title, when it has
		// book_bunch_name, and loads the background cover.
		if(info [0] ["book_bunch_name"] != null)
			Title.text = info [0] ["book_bunch_name"].Value<string>();
		LoadIcon (info [0] ["book_thumb"].Value<string>());

		InitContentItem ();
		SetContentRect (info.Count);
		// All slots were hidden just above, so a list larger than the pool leaves the grid empty
		// and only logs an error.
		if (info.Count <= ItemCount) {
			for(int i=0;i<info.Count;i++)
			{
				Transform item = ContentGrid.transform.GetChild (i);
				BookZIPItem items = item.GetComponent <BookZIPItem>();
				// A slot without a BookZIPItem gets one on first use and keeps it for later
				// refreshes.
				if (items == null)
					items = item.gameObject.AddComponent <BookZIPItem>();
				items.SetInfo(info [i].Value<JObject>(),this);
				item.gameObject.SetActive (true);
			}
		}
		else
		{
			Debug.LogError ("超出预设值范围");

		}
	}

	private void OnClickReturn()
	{
		SingletonMonoBehaviour<MethodManager>.Instance.LoadSceneManager (GlobalVars.SCANNER_SCENE);
	}

	private void LoadIcon(string url)
	{
		//加载背景Icon图片
		SingletonMonoBehaviour<LoadIconManager>.Instance.GetServerCover (url, BGIcon, null,WWWCallBack);
	}

	private void WWWCallBack(WWW www)
	{
		Texture2D texture = www.texture;
		BGIcon.rectTransform.sizeDelta = new Vector2 (texture.width, texture.height);
		Sprite IconIcon = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
		BGIcon.sprite = IconIcon;

		Singleton<DownloadModel>.Instance.CurDownloadIcon = IconIcon;
		SingletonMonoBehaviour<ImageEffectManager>.Instance.GetImageData (BGIcon, 0, 0);
		BGIcon.gameObject.SetActive (true);

		// Stored for GetTexureSize and DownloadModel; both report 0 until this callback has run.
		CurTexureWidth = texture.width;
		CurTextureHeight = texture.height;

		Singleton<DownloadModel>.Instance.CurDownloadIcon = IconIcon;
		Singleton<DownloadModel>.Instance.TextureSize = new Vector2(CurTexureWidth,CurTextureHeight);
	}

	public Sprite GetIconSprite()
	{
		return BGIcon.sprite;
	}

	public Vector2 GetTexureSize(){
		return new Vector2(CurTexureWidth,CurTextureHeight);
	}

}
