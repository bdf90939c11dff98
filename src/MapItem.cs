/*
 * Places one numbered icon per level on the map, reusing icons from earlier calls.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地图上的关卡图标：level_list每项一个图标，名为"Level_关卡号"，放在该关卡的位置（pos_x, pos_y：距地图左边、上边的像素），
/// 子物体Text显示关卡号。图标由地图下的模板"LevelIcon"复制。
/// </summary>
public class MapItem : MonoBehaviour
{
    private GameObject levelTemplate;
    private List<GameObject> levelIcons = new List<GameObject>();

    public void SetInfo(JArray levelList)
    {
        if (levelTemplate == null)
        {
            levelTemplate = transform.Find("LevelIcon").gameObject;
            // The template is hidden so it never shows as a level itself, and its copies stay
            // hidden until they are set active below.
            levelTemplate.SetActive(false);
        }

        for (int i = 0; i < levelList.Count; i++)
        {
            if (i >= levelIcons.Count)
            {
                levelIcons.Add(Instantiate(levelTemplate, transform));
            }
            GameObject icon = levelIcons[i];
            string levelNo = levelList[i]["level_no"].Value<string>();
            icon.name = "Level_" + levelNo;
            // pos_y is negated because UI y grows upward while pos_y counts down from the top, so
            // pos_y 300 gives local y -300.
            icon.transform.localPosition = new Vector3(levelList[i]["pos_x"].Value<float>(), -levelList[i]["pos_y"].Value<float>(), 0);
            icon.transform.Find("Text").GetComponent<Text>().text = levelNo;
            icon.SetActive(true);
        }
        // Icons left over from a longer earlier list are hidden, not destroyed: with 5 icons and 3
        // levels, icons 3 and 4 are hidden.
        for (int i = levelList.Count; i < levelIcons.Count; i++)
        {
            levelIcons[i].SetActive(false);
        }
    }
}
