/*
 * Each frame, mirrors ParentSprite onto this object's own sprite: it takes the same local scale
 * and half the parent's alpha while keeping its own RGB, and it is enabled only while the parent
 * is active in the hierarchy.
 */
using UnityEngine;

public class MenuCommonButtonShadow : MonoBehaviour
{
    private UISprite m_SelfSprite;

    public UISprite ParentSprite
    {
        get;
        set;
    }

    void Start()
    {
        m_SelfSprite = GetComponent<UISprite>();
    }

    void Update()
    {
        if (ParentSprite != null)
        {
            transform.localScale = ParentSprite.transform.localScale;

            m_SelfSprite.color = new Color(m_SelfSprite.color.r, m_SelfSprite.color.g, m_SelfSprite.color.b, ParentSprite.color.a * 0.5f);

            m_SelfSprite.enabled = ParentSprite.gameObject.activeInHierarchy;
        }
    }
}//class MenuCommonButtonShadow
