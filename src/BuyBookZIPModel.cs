/*
 * Decides whether a chosen book may be downloaded. It runs the download callback either at once or
 * from a dialog for activation codes, channel setup, bundle purchase, coin purchase or membership
 * renewal. BuyBookZIP stores the book JSON, callback and list flag so that PayDownloadCallBack,
 * the coin-purchase reply and FamilySetCallback can resume the same book later. Separately, it
 * checks whether the network allows a download and shows a carrier-network prompt. It also handles
 * the book-check reply, which records plan state before running a stored callback.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

public class BuyBookZIPModel : Singleton<BuyBookZIPModel>
{
	private Action DownloadCallBack;
	private Action CheckBookCallBack;
    

	private JObject DownloadBookInfo;
	private bool IsList=false;
    public BookListView bookListView;
	private int Price;
	private int ShowActive;

	public BookType bookType;

	public JObject CurPlanBookInfo;

	private Action Confirmdownload;

	/// <summary>
	/// The flags are tested in a fixed order and only the first one set decides. For example, a
	/// book with only_vip 1 never reaches the price checks. When GlobalVars.IsHideH5 is set, the
	/// whole gate is skipped and the callback runs at once.
	/// </summary>
	public void BuyBookZIP(JObject Info,Action downloadCallBack,bool isList)
	{
		DownloadBookInfo = Info;
		DownloadCallBack = downloadCallBack;
		IsList = isList;

		Price = Info ["book_price"].Value<int> ();
		int AllPackage = Info ["sale_by_package"].Value<int> ();
		ShowActive = Info ["has_active_code"].Value<int> ();

		if (!GlobalVars.IsHideH5) {
			//判断是否vip限制
			if (Info ["only_vip"].Value<int> () == 1) {
				// Only an unexpired member gets the download here; anyone else gets no dialog and
				// no callback.
				Singleton<UserDataManageModel>.Instance.Book_UserData15 ();
				//如果现在是vip且未到期
				if (GlobalVars.UserDatas.IsVip && !GlobalVars.UserDatas.VipIsOverdue) {
						downloadCallBack ();
				} else {

				}
			} else if(Info ["only_active_code"].Value<int> () == 1){
				//判断是否有激活码限制
				if (Info ["book_active"].Value<int> () == 0) {
					downloadCallBack ();
				} else {

					Singleton<PanelManager>.Instance.OpenPanel(70, false);
					ActiveCodeView view = ResManager.GetInstance().GetCompentForID<ActiveCodeView>(70);
					view.SetInfo(downloadCallBack);
					// With a single book in the list, closing the activation panel returns to the
					// scanner scene.
					if(GlobalVars.bookList.Count == 1)
					{
						view.SetCloseInfo(NetworkRight);
					}

				}
			}
             else  if (Info ["only_channel"].Value<int> () == 1)
            {
                //判断是否渠道包
                if (Info ["book_channel"].Value<int> () == 0)
                {
                    downloadCallBack();
                }
                else
                {
                    //打开渠道包弹窗

                    Singleton<FamilySetModel>.Instance.OpenChannelSet(downloadCallBack);
                }
            } else if(Info["book_buy"].Value<int>() == 0){
				downloadCallBack();
			}else if(Price > 0) {
				//判断是否全品类包
				if(AllPackage == 1){
					// A bundle sale takes precedence over membership and coin balance.
					Singleton<UserDataManageModel>.Instance.Book_UserData17 ();
						//弹出全品类数据
					Singleton<PanelManager>.Instance.OpenPanel(58, false);
					AllPackageBuyView view = ResManager.GetInstance().GetCompentForID<AllPackageBuyView>(58);
					view.SetCallback(downloadCallBack,Info);
				}else if (GlobalVars.UserDatas.IsVip) {
					//vip购买鹿币书
					if (Info ["vipfree"].Value<int> () == 0) {
						//判断vip是否到期
						if (!GlobalVars.UserDatas.VipIsOverdue)
							downloadCallBack ();
						else {
							Singleton<UserDataManageModel>.Instance.Book_UserData20 ();
							if (isList) {		// 此处弹窗不能换地方，当下载流程为列表进入时回调为空会报错，只能在此处关闭窗口
								Singleton<PromptModel>.Instance.OpenPromptUI (PromptType.TwoBtnType, "续费提示", "您的会员已于"+Singleton<UserDataManage>.Instance.GetDateTime(GlobalVars.UserDatas.VipExpired).ToString("yyyy-MM-dd")+"到期,\n使用"+Price+"鹿币购买此资源包或续费.", "购买", LeftCall, true, "续费", RightCall, true);
							} else {
								// This branch adds PromptCloseCallBack, which returns to the
								// scanner scene when the list holds one book.
								Singleton<PromptModel>.Instance.OpenPromptUI (PromptType.TwoBtnType, "续费提示", "您的会员已于"+Singleton<UserDataManage>.Instance.GetDateTime(GlobalVars.UserDatas.VipExpired).ToString("yyyy-MM-dd")+"到期,\n使用"+Price+"鹿币购买此资源包或续费.", "购买", LeftCall, true, "续费", RightCall, true,PromptCloseCallBack);
							}
						}
					} else if (GlobalVars.UserDatas.UserGold >= Price) {
						// Reached when vipfree is nonzero: the member pays coins like anyone else.
						// Confirmation panel 34 opens when the balance covers Price; otherwise
						// only Book_UserData22 is called.
						Singleton<UserDataManageModel>.Instance.Book_UserData21 ();
						Singleton<PanelManager>.Instance.OpenPanel (34, false);
						ConfirmBuyView view = ResManager.GetInstance ().GetCompentForID<ConfirmBuyView> (34);
						// has_active_code is passed on as the confirmation panel's third argument.
						if (ShowActive == 0) {
							view.SetCallBack (downloadCallBack, Price, false);
						}	else {
							view.SetCallBack (downloadCallBack, Price, true);
						}
					} else {
						Singleton<UserDataManageModel>.Instance.Book_UserData22 ();
					}
				} else if (GlobalVars.UserDatas.UserGold >= Price) {
					Singleton<UserDataManageModel>.Instance.Book_UserData21 ();
					Singleton<PanelManager>.Instance.OpenPanel (34,false);
					ConfirmBuyView view = ResManager.GetInstance ().GetCompentForID<ConfirmBuyView> (34);
					if (ShowActive == 0) {
						view.SetCallBack (downloadCallBack, Price,false);
					} else {
						view.SetCallBack (downloadCallBack, Price,true);
					}
				} else {
				}
			}
			else{
				// A price of zero or less counts as free.
				downloadCallBack();
			}
		}
		else
		{
			downloadCallBack ();
		}

	}

    public void UpdatePayData()
    {
        if (bookListView != null)
        {
            bookListView.PayUpdateData();
        }
    }
	/// <summary>
	/// 支付后的下载回调
	/// </summary>
	public void PayDownloadCallBack()
	{
		Singleton<UserDataManageModel>.Instance.Book_UserData23 ();
		// Reruns the gate with the book, callback and list flag stored by the last BuyBookZIP
		// call, so that call must come first.
		BuyBookZIP (DownloadBookInfo, DownloadCallBack,IsList);
	}

	private void LeftCall()
	{
		// The balance is checked again before the coin request; with too few coins the button does
		// nothing.
		if(GlobalVars.UserDatas.UserGold >= Price)
		{
			Singleton<UserDataManageModel>.Instance.Book_UserData21();
			SingletonMonoBehaviour<NetManager>.Instance.GetBuyDeerMoneyToServer (Price.ToString(), "single", BuyInfoCallBack);
		}
		else
		{
		}
	}

	private void RightCall()
	{

		Singleton<PanelManager>.Instance.OpenPanel (45, false);
	}

	private void BuyInfoCallBack(string str)
	{
		JObject responseObj = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject (str);
		if (responseObj != null) {

			// The reply's info field becomes the new coin balance, then msg is shown and the
			// stored download callback runs. A null parse result changes nothing.
			GlobalVars.UserDatas.UserGold = responseObj ["info"].Value<int>();
			SingletonMonoBehaviour<MethodManager>.Instance.OpenErrorInfo (responseObj["msg"].Value<string>());
			DownloadCallBack ();
		}
	}
	private void PromptCloseCallBack()
	{
		if(GlobalVars.bookList.Count == 1){
			SingletonMonoBehaviour<MethodManager>.Instance.LoadSceneManager (GlobalVars.SCANNER_SCENE);
		}
	}

	public bool NetworkCheckState()
	{
		Debug.Log ("当前网络状态："+GlobalVars.UserDatas.NetworkState+"====="+Application.internetReachability);
		// Carrier data passes unless the user's setting is wifi-only, and a local area network
		// passes. No connection returns false. For example, the wifi-only setting on carrier data
		// gives false.
		if(GlobalVars.UserDatas.NetworkState !="wifi-only" && Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			return true;
		}
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			return true;
		}
		return false;
	}


	/// <summary>
	/// The optional callback is kept for the continue button; with none given, continuing only
	/// logs.
	/// </summary>
	public void OpenDownloadPrompt(Action download = null)
	{
		Confirmdownload = download;
		Singleton<FamilySetModel>.Instance.IsMainEnter =false;
		Singleton<PromptModel>.Instance.OpenPromptUI(PromptType.TwoBtnType, "下载提示", "当前为运营商网络，请确保wifi环境，\n如仍需下载则请在“家长中心”中更改", "继续下载", NetworkLeft, false, "取消下载", NetworkRight,false,NetCloseCallBack);
	}

	private void NetworkLeft()
	{
		Debug.Log ("准备下载");
		if (Confirmdownload != null) {
			Confirmdownload ();
		}
	}

	private void NetworkRight()
	{
		SingletonMonoBehaviour<MethodManager>.Instance.LoadSceneManager (GlobalVars.SCANNER_SCENE);
	}

	private void NetCloseCallBack()
	{
		if(GlobalVars.bookList.Count == 1){
			SingletonMonoBehaviour<MethodManager>.Instance.LoadSceneManager (GlobalVars.SCANNER_SCENE);
		}
	}

	public void FamilySetCallback()
	{
		// Does nothing until BuyBookZIP has stored a callback.
		if (DownloadCallBack != null) {
			DownloadCallBack();
		}
	}

	public void SetCheckBookCallBack(Action checkBookCallBack)
	{
		CheckBookCallBack = checkBookCallBack;
	}

	/// <summary>
	/// Stores the reply's info on the singleton and sets bookType from is_book_in_plan. Every
	/// parsed reply opens panel 2 and then runs CheckBookCallBack. It runs after the plan cover
	/// when the plan was not open before and is_display is 1, and directly otherwise.
	/// SetCheckBookCallBack must have been called first, since the callback is invoked without a
	/// null check.
	/// </summary>
	public void CheckBookCall(string str){
		Debug.Log ("检查Book数据="+str);
		JObject responseObj = SingletonMonoBehaviour<MethodManager>.Instance.ToJObject (str);
		if (responseObj != null) {
			//记录拿到的当前book的状态以及相关信息
			Singleton<BuyBookZIPModel>.Instance.CurPlanBookInfo = responseObj ["info"].Value<JObject>();

			if(responseObj ["info"]["is_book_in_plan"].Value<int>() == 1){
				//记录当前是计划式绘本 
				Singleton<BuyBookZIPModel>.Instance.bookType = BookType.ReadPlanBook;
				if (responseObj ["info"] ["before_is_plan_open"].Value<int>() == 0) {
					Singleton<PanelManager>.Instance.OpenPanel(2, false);
					if(responseObj ["info"] ["is_display"].Value<int>() == 1){
					Singleton<CoverModel>.Instance.OpenCoverUI(GlobalVars.READTREE +"16",responseObj ["info"] ["plan_info"] ["plan_cover"].Value<string>(),CheckBookCallBack);
						
					}else{
						CheckBookCallBack();
					}

				}else{
				Singleton<PanelManager>.Instance.OpenPanel(2, false);
				CheckBookCallBack();
			}
			}else{
				Singleton<BuyBookZIPModel>.Instance.bookType = BookType.OrdinaryBook;
				Singleton<PanelManager>.Instance.OpenPanel(2, false);
				CheckBookCallBack();
			}
		}
	}
}
