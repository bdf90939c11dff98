/*
 * Records one outfit name per body part, replacing any earlier one, and writes it to the Text on
 * the child named after that part. SceneBuilder puts one on MapView's SpinePlayer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 人物形象：记录每个身体部位穿戴的装扮，并显示在以部位命名的子物体的Text上（Spine动画在此不可用）
/// </summary>
public class SpineTool : MonoBehaviour
{
    private Dictionary<string, string> dressDic = new Dictionary<string, string>();

    /// <summary>
    /// 给身体部位换上装扮
    /// </summary>
    public void DressUp(string bodyPart, string spineName)
    {
        dressDic[bodyPart] = spineName;
        transform.Find(bodyPart).GetComponent<Text>().text = dressDic[bodyPart];
    }
}
