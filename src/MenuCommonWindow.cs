/*
 * Sizes an NGUI window sprite to fit its content and places the content inside padding. Start
 * records the sprite's border totals as the minimum scale, caches its pivot, and then runs
 * AutoResize. AutoResize measures the widget bounds under ContentRoot, adds the Blank padding,
 * scales the window to at least the border size, and then calls MoveContentRoot. MoveContentRoot
 * offsets the content from the pivot's edges by Blank.x and Blank.y. Call AutoResize again after
 * the content changes.
 */
using UnityEngine;

public class MenuCommonWindow : MonoBehaviour
{
    private struct TextSetting
    {
		public string text;
        public UIFont font;
        public Color color;
        public Vector2 size;
    }

    [SerializeField]
    private UISprite m_Window;
    public UISprite Window
    {
        get { return m_Window; }
    }
    [SerializeField]
    private Transform m_ContentRoot;
    public Transform ContentRoot
    {
        get { return m_ContentRoot; }
    }
    [SerializeField]
    private Vector4 m_Blank = Vector4.zero;
    public Vector4 Blank
    {
        get { return m_Blank; }
        set { m_Blank = value; }
    }
    [SerializeField]
    private bool m_AutoResize = false;
    public bool IsAutoResize
    {
        get { return m_AutoResize; }
        set { m_AutoResize = value; }
    }

    private UIWidget.Pivot m_pivot;
    private Vector3 m_min_scale = Vector3.one;
    private Bounds m_contents_bounds;

    void Start ()
    {
        if(m_Window)
        {
            var border = m_Window.border;
            // The horizontal (x+z) and vertical (y+w) border totals, so the window never scales
            // smaller than its own borders.
            m_min_scale = new Vector3(border.x + border.z,border.y + border.w,1.0f);
            // The pivot is read only here, so pivot changes after Start are not seen by
            // MoveContentRoot.
            m_pivot = m_Window.pivot;
        }
        AutoResize();
    }

    //! 自動サイズ変更
    public void AutoResize()
    {
        if(!IsAutoResize || !m_Window || !m_ContentRoot) return;
        m_contents_bounds = NGUIMath.CalculateRelativeWidgetBounds(m_ContentRoot);
        Vector3 size = m_contents_bounds.size;
        // Blank.x and z pad horizontally, y and w vertically. For example, content of 200x100 with
        // Blank (10,20,10,20) gives 220x140.
        size += new Vector3(m_Blank.x+m_Blank.z,m_Blank.y+m_Blank.w,0.0f);
        // Max works per component, so each axis is raised to its border minimum separately.
        m_Window.transform.localScale = Vector3.Max(m_min_scale,size);
        MoveContentRoot();
    }

    //! コンテンツルート移動
    public void MoveContentRoot()
    {
        if(!m_ContentRoot) return;

        // The depth is fixed at -1. Centred axes keep 0.
        Vector3 local_pos = new Vector3(0.0f,0.0f,-1.0f);
        switch(m_pivot)
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.BottomLeft:
                // Left pivots shift right by Blank.x; right pivots shift left by the same Blank.x,
                // since Blank.z isn't used for placement.
                local_pos.x = m_Blank.x;
                break;
            
            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:
                local_pos.x = -m_Blank.x;
                break;
            
            default:
                break;
        }

        switch(m_pivot)
        {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopRight:
                // Top pivots move down, because y grows upward. Bottom pivots move up by Blank.y.
                local_pos.y = -m_Blank.y;
                break;
            
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                local_pos.y = m_Blank.y;
                break;
            
            default:
                break;
        }
        this.m_ContentRoot.localPosition = local_pos;
    }
}
