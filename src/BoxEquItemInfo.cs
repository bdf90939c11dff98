/*
 * Shows the icon of one MapModel.NoPassInfo entry, chosen by index, by downloading its prop_icon
 * image and sizing the Image to the texture's pixel size.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


public class BoxEquItemInfo : MonoBehaviour 
{
	private Image Icon;

	private bool IsInit = false;


	private void Init()
	{
				if(!IsInit)
		{
			Icon = transform.GetComponent<Image> ();
			IsInit = true;
		}
	

}

	//设置box信息
	public void SetInfo(int _index)
{
		Init ();
		JObject itemInfo = (JObject)Singleton<MapModel>.Instance.NoPassInfo [_index];
		string imageUrl=itemInfo["prop_icon"].Value<string>();

	

		//进行加载icon
		gameObject.SetActive(true);
		// The object is activated first because Unity refuses to start a coroutine on an inactive
		// GameObject.
		StartCoroutine(SingletonMonoBehaviour<WWWManager>.Instance.FastWWW(imageUrl, WWWCallBack));


}

	private void WWWCallBack(WWW www)
	{
		Texture2D texture = www.texture;
		Icon.rectTransform.sizeDelta = new Vector2 (texture.width, texture.height);
		Sprite temp = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
		Icon.sprite = temp;
	}

}
