/*
 * Owns a fixed 512x1024 RenderTexture shown through a UITexture on the same object, which
 * AspectCamera renders into. It destroys its own GameObject in Awake on screens at most 1024
 * pixels tall. SetScale multiplies the localScale recorded in Awake, and Reset restores that base
 * scale and hides the object.
 */
using UnityEngine;

/// <summary>
/// AspectCameraからシーンの背景を描画させるためのクラス.
/// </summary>
public class SceneRenderer : MonoBehaviour
{
    static int WIDTH_MAX = 512;
    static int HEIGHT_MAX = 1024;

    /// <summary>
    /// アスペクト比を合わせるため（レターボックス対策）.
    /// </summary>
    public UIRoot m_UIRoot = null;
    private RenderTexture m_scene_texture = null;
    private Vector2 m_defaultScale;

    void Awake()
    {
        // The threshold compares screen height with the texture's fixed height HEIGHT_MAX.
        if (Screen.height <= HEIGHT_MAX) 
        {
            Destroy(gameObject);
            return;
        }

        m_scene_texture = new RenderTexture(WIDTH_MAX, HEIGHT_MAX, 8, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        m_scene_texture.name = "SceneRenderTexture";

        UITexture uiTexture = GetComponent<UITexture>();
        if (uiTexture)
        {
            uiTexture.mainTexture = m_scene_texture;
        }
        m_defaultScale = transform.localScale;

        // Hidden until AspectCamera's Start obtains a texture and activates it.
        SetUIActive(false);
    }

    void OnDestroy()
    {
        if (m_scene_texture)
        {
            Destroy(m_scene_texture);
        }
    }

    public void Reset()
    {
        // Before Awake, as when the editor resets the component, there is no base scale to return to.
        if (m_scene_texture == null)
        {
            // m_scene_texture is null both before Awake and on the short-screen path, so nothing
            // is changed then.
            return;
        }
        SetScale(Vector2.one);
        SetUIActive(false);
    }

    public void SetUIActive(bool _actv)
    {
        gameObject.SetActive(_actv);
    }


    public RenderTexture GetRenderTexture()
    {
        return m_scene_texture;
    }

    public void SetScale(Vector2 _scale)
    {
        Vector2 scale = _scale;
        scale.x *= m_defaultScale.x;
        scale.y *= m_defaultScale.y;
        // Example: a base scale of (2,2) and SetScale(1,0.5) give (2,1).
        transform.localScale = scale;
    }

    public Vector2 GetDefaultScale()
    {
        return m_defaultScale;
    }
}
