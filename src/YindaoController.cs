/*
 * Turns on the assigned object when OnOpenSaoMiao is called, if one is set.
 */
using UnityEngine;

public class YindaoController : MonoBehaviour
{
    public GameObject m_saomiao;

    public void OnOpenSaoMiao()
    {
        if (m_saomiao)
        {
            m_saomiao.SetActive(true);
        }
    }
}
