/*
 * At Start, builds a spelling puzzle from Word: one answer cell per letter in word order, plus the
 * same letters sorted as choices. Existing child cells are reused, the template is cloned when
 * there are too few, and extra children are hidden. Both item kinds get this view through SetInfo.
 * A chosen letter is checked with GetSelectResult, which advances only on the next letter in
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 拼单词游戏界面：Word为要拼的单词（场景中给出）。CookWord下每个字母一个答案格（WordCookItem），
/// SelectWord下为按字母顺序排好的可选字母（WordSelectItem），格子均由各自的模板Item复制；
/// 按单词顺序选对下一个字母时，对应答案格显示该字母。
/// </summary>
public class SpellWordView : MonoBehaviour
{
    public string Word;

    /// <summary>
    /// 下一个要选的字母在单词中的位置
    /// </summary>
    private int selectIndex;
    private List<WordCookItem> cookItems = new List<WordCookItem>();

    private void Start()
    {
        selectIndex = 0;
        Transform cookParent = transform.Find("CookWord");
        GameObject cookTemplate = cookParent.Find("Item").gameObject;
        Transform selectParent = transform.Find("SelectWord");
        GameObject selectTemplate = selectParent.Find("Item").gameObject;

        // 可选字母按字母顺序排列，不显示单词本身的顺序
        char[] letters = Word.ToCharArray();
        // Duplicates are kept. For "book" the choices are b, k, o, o.
        Array.Sort(letters);

        for (int i = 0; i < Word.Length; i++)
        {
            // The template is itself a child, so it may be reused and renamed as one of the cells.
            Transform cook = GetCell(cookParent, cookTemplate, i);
            WordCookItem cookItem = cook.GetComponent<WordCookItem>();
            if (cookItem == null)
            {
                cookItem = cook.gameObject.AddComponent<WordCookItem>();
            }
            cookItem.SetInfo(Word[i], this);
            cookItems.Add(cookItem);

            Transform select = GetCell(selectParent, selectTemplate, i);
            WordSelectItem selectItem = select.GetComponent<WordSelectItem>();
            if (selectItem == null)
            {
                selectItem = select.gameObject.AddComponent<WordSelectItem>();
            }
            selectItem.SetInfo(letters[i], this);
        }
        // Children beyond the word length are hidden, possibly including the template. With Word
        // "cat" and five children, children 3 and 4 are hidden.
        for (int i = Word.Length; i < cookParent.childCount; i++)
        {
            cookParent.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = Word.Length; i < selectParent.childCount; i++)
        {
            selectParent.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 第index个格子（名为"Item序号"），不够时复制模板
    /// </summary>
    private Transform GetCell(Transform parent, GameObject template, int index)
    {
        Transform cell = index < parent.childCount ? parent.GetChild(index) : Instantiate(template, parent).transform;
        cell.name = "Item" + index;
        cell.gameObject.SetActive(true);
        return cell;
    }

    /// <summary>
    /// 单词的字母数
    /// </summary>
    public int GetWordLength()
    {
        return Word.Length;
    }

    /// <summary>
    /// 选中的字母是否为下一个要拼的字母；是则显示在答案格中
    /// </summary>
    public bool GetSelectResult(char word)
    {
        // With "book", choosing o when selectIndex is 1 fills cell 1. Once every letter is filled,
        // all further choices return false.
        if (selectIndex < Word.Length && Word[selectIndex] == word)
        {
            cookItems[selectIndex].ShowWord();
            selectIndex++;
            return true;
        }
        return false;
    }
}
