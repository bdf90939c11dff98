/*
 * Drives one book tile in the book-package grid. SetInfo copies fields out of a book's JSON
 * object, then ShowUI picks sprites from Resources by quality type, read state and lock state.
 * Tapping the tile sends the book through BuyBookZIPModel's purchase gate, with DownLoadBook as
 * the callback. Tapping the details button opens panel 85 with the same JSON. Before acting, both
 * taps publish the book id, thumbnail URL, zip hash and the view's background sprite to GlobalVars
 * and DownloadModel. Both taps do nothing when the lock state is 1.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.Events;


public class BookZIPItem : MonoBehaviour 

{
	private Image Icon;
	private Button IconBtn;
	private Text Name;
	private Image BlackBG;
	private Image Lock;
	private GameObject BGStarObj;
	private GameObject ShowStarObj;
	private Image Details;
	private Button DetailsBtn;
	private Image DownloadIcon;
	private string UIPath = "UIImage/BookZIP/";
	private bool IsInit = false;

	//信息数据
	private JObject JObj;
	private string CurType;
	private int CurStar;
	private string Id;
	private string Version;

	//锁状态
	private int LockState;
	private BookZIPView ZIPView;

	//绘本数据
	private string BookId;
	private string BookVersion;
	private string URL;
	private string BookName;
    //分组包ID
    private int groupId;


	/// <summary>
	/// Looks up child components once. The IsInit flag keeps listeners from being added again when
	/// SetInfo reuses the tile, which would run a click handler several times per tap.
	/// </summary>
	private void Init()
	{
		if(!IsInit)
		{
			Icon = transform.GetComponent<Image> ();
			IconBtn = Icon.GetComponent<Button> ();
			Name = transform.FindChild ("Name").GetComponent<Text> ();
			BlackBG = transform.FindChild ("BG").GetComponent<Image> ();
			Lock = transform.FindChild ("Lock").GetComponent<Image> ();
			BGStarObj = transform.FindChild ("StarBG").gameObject;
			ShowStarObj = transform.FindChild ("ShowStar").gameObject;
			Details = transform.FindChild ("Details").GetComponent<Image>();
			DetailsBtn = Details.GetComponent<Button> ();
			DownloadIcon = transform.FindChild ("DownloadIcon").GetComponent<Image> ();
			IconBtn.onClick.AddListener (OnClickIcon);
			DetailsBtn.onClick.AddListener (OnClickDetails);
			IsInit = true;
		}
	}

	public void SetInfo(JObject jObj,BookZIPView view)
	{
		Init ();
		ZIPView = view;
		JObj = jObj;
		// quality_union_id is the only key tested for absence before it is read; every other key
		// here is read directly.
		CurType = JObj ["book_feature"].Value<string>();
		CurStar = JObj ["book_star"].Value<int>();
		Id = JObj ["book_id"].Value<string> ();
		Version =JObj["book_version"].Value<string>();
		LockState = JObj ["quality_union_lock"].Value<int> ();
		BookId =JObj["book_id"].Value<string>();
		BookVersion = JObj ["book_version"].Value<string>();
		URL = JObj["book_zip"].Value<string>();
		BookName = JObj ["book_name"].Value<string>();
        // The key is optional; a book without it is no group package.
        if (jObj["quality_union_id"] != null)
        {
            groupId = jObj["quality_union_id"].Value<int>();
        }
        else
        {
            groupId = 0;
        }
		ShowUI();
	}

	private void OnClickIcon()
	{
		//接机一卡通套餐加锁
		if(LockState == 1){
			// Only a lock state of exactly 1 blocks the tap, while ShowUI shows the lock image for
			// any nonzero state.
			return;

		}
		GlobalVars.BookId = BookId;
		Singleton<DownloadModel>.Instance.CurDownloadURL = JObj ["book_thumb"].Value<string>();
		Singleton<DownloadModel>.Instance.CurMd5 = JObj ["book_zip_hash"].Value<string> ();
		Singleton<DownloadModel>.Instance.CurDownloadIcon = ZIPView.GetIconSprite ();

		// DownLoadBook runs only if the gate lets the book through, possibly later from a dialog.
		// IsGroupPackage is assigned after this call returns, so a callback run synchronously
		// inside it sees the previous value.
		Singleton<BuyBookZIPModel>.Instance.BuyBookZIP (JObj, DownLoadBook,true);
        if (groupId != 0)
        {

            GlobalVars.IsGroupPackage = true;
        }
        else {
            GlobalVars.IsGroupPackage = false;
        }
       
	}

	private void OnClickDetails(){
		//接机一卡通套餐加锁
		if (LockState == 1) {
			return;

		}
		GlobalVars.BookId = BookId;
		Singleton<DownloadModel>.Instance.CurDownloadURL = JObj ["book_thumb"].Value<string>();
		Singleton<DownloadModel>.Instance.CurMd5 = JObj ["book_zip_hash"].Value<string> ();
		Singleton<DownloadModel>.Instance.CurDownloadIcon = ZIPView.GetIconSprite ();

		// The panel is opened before its component is fetched by the same id 85, so the detail
		// view exists when SetInfo is called on it.
		Singleton<PanelManager>.Instance.OpenPanel (85, false);
		BookZIPDetailView view =ResManager.GetInstance().GetCompentForID<BookZIPDetailView>(85);
		view.SetInfo(JObj,ZIPView);
	}

	/// <summary>
	/// IsRead is called several times here and each call also toggles BlackBG and DownloadIcon. A
	/// BlackBG sprite chosen below for a new package stays hidden when the book has stars.
	/// </summary>
	private void ShowUI()
	{
		//设置书名
		Name.text = JObj["book_short_name"].Value<string>();
		//设置优选或者非优选背景
		if(IsQuality())
		{
			if (IsRead())
				Icon.sprite = LoadSprite ("ReadQ");
			else
				Icon.sprite = LoadSprite ("Q");
			Details.sprite = LoadSprite ("QD");
            DownloadIcon.sprite = LoadSprite("DownQ");
		}
		else
		{
			Details.sprite = LoadSprite ("NOQD");
            if (IsRead())
                Icon.sprite = LoadSprite("ReadNOQ");
            else
                Icon.sprite = LoadSprite("NOQ");
            DownloadIcon.sprite = LoadSprite("DownNOQ");
		}
		// The background sprite is replaced only when CacheManager reports this id and version as
		// a new package.
		if(CacheManager.isNewBookPackage(Id,Version) == true)
		{
			if(IsQuality())
				BlackBG.sprite = LoadSprite ("QBG");
			else
				BlackBG.sprite = LoadSprite ("NOQBG");
		}
		



		if (LockState == 0) {
			Lock.gameObject.SetActive (false);
		} else {
			if(IsQuality())
				Lock.sprite = LoadSprite ("QLock");
			else
				Lock.sprite = LoadSprite ("NOQLock");

			Lock.gameObject.SetActive (true);
		}
			




		// Stars are cleared before drawing, so a reused tile does not keep stars from a book with
		// a higher count.
		if(IsRead ())
		{
			InitShowStar ();
			BGStarObj.SetActive (true);
			ShowStarObj.SetActive (true);
			UpdateShowStar ();
		}
		else
		{
			BGStarObj.SetActive (false);
			ShowStarObj.SetActive (false);
		}
	}

	private bool IsQuality()
	{
		// Four feature types count as quality. Any other book_feature gets the NOQ sprites.
		if(CurType == GlobalVars.INTERSCTREAD||CurType == GlobalVars.QUALITYREAD||CurType == GlobalVars.NEWQUALITYREAD||CurType == GlobalVars.NEWQUALITYREAD3)
		{
			return true;
		}
		return false;

	}

	/// <summary>
	/// Besides answering whether the book has at least one star, this changes visibility. For read
	/// books it hides the dark background and shows the download icon only for a new package. For
	/// unread books it shows both.
	/// </summary>
	private bool IsRead()
	{
		if(CurStar > 0)
		{
			BlackBG.gameObject.SetActive (false);

			if(CacheManager.isNewBookPackage(BookId,BookVersion) == false)
			{
				DownloadIcon.gameObject.SetActive (false);
			}
			else
			{
				DownloadIcon.gameObject.SetActive (true);
			}
			return true;
		}
		else
		{
			BlackBG.gameObject.SetActive (true);
			DownloadIcon.gameObject.SetActive (true);
			return false;
		}

	}

	/// <summary>
	/// Loads from Resources/UIImage/BookZIP. A name with no matching sprite yields null and leaves
	/// the image blank.
	/// </summary>
	private Sprite LoadSprite(string name)
	{
		return Resources.Load (UIPath + name, typeof(Sprite)) as Sprite;
	}

	private void InitShowStar()
	{
		for (int i = 0; i < ShowStarObj.transform.childCount; i++)
		{
			ShowStarObj.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	private void UpdateShowStar()
	{
		// Assumes ShowStar has at least CurStar children, since GetChild is called for each index
		// below it. For example, CurStar 3 lights children 0, 1 and 2.
		for(int i=0;i<CurStar;i++)
		{
			Image curStar = ShowStarObj.transform.GetChild(i).GetComponent<Image>();
			if(IsQuality())
				curStar.sprite = LoadSprite("QStar");
			else
				curStar.sprite = LoadSprite("NOQStar");
			curStar.gameObject.SetActive(true);

		}

	}

	/// <summary>
	/// Runs as the purchase gate's success callback. It opens panel 2, then hands PackageController
	/// the zip URL, id, name and version captured in SetInfo.
	/// </summary>
	private void DownLoadBook()
	{
		Singleton<PanelManager>.Instance.OpenPanel (2, false);

		PackageController.Instance.SelectBook (URL, BookId, BookName, BookVersion,false);
	}



}
