/*
 * Fits a camera to the fixed width:height design size in one of two ways: it letterboxes the
 * camera's viewport on screen, or it renders into a SceneRenderer's RenderTexture. In both cases
 * it builds its own off-center projection matrix from that aspect and ViewPortRect. Start looks up
 * the SceneRenderer through SceneManager's SceneUIScript only when m_useRenderTexture is set, and
 * keeps that flag true only if a target texture was obtained. LateUpdate rebuilds the matrix every
 * frame while EnableUpdareProjectionMatrix is on, or once whenever EnableCustomUpdateProj changes.
 * WorldToScreenPoint maps positions to screen pixels in either mode.
 */
using UnityEngine;
/// <summary>
/// 
///  アスペクト比カメラ.
/// 
/// 	<note>
/// 	  アスペクト比は、_width / _height.
/// 	</note>
///  
/// </summary>
   
public class AspectCamera : MonoBehaviour
{
    /// <summary>
    /// Design size; its aspect is width / height, so the defaults give 640 / 1136 ≈ 0.563.
    /// </summary>
    public float width = 640f;
    public float height = 1136f;
    /// <summary> RenderTexture出力するかどうか </summary>
    public bool m_useRenderTexture = false;
    /// <summary> アスペクト比 </summary>
    private float m_aspect;
    /// <summary> アスペクト比を維持した Camera.rect </summary>
    private Rect m_aspectRect = new Rect();
    //------------------------------------------------------------------
    //		カメラ設定
    //------------------------------------------------------------------

    Rect m_rect = Rect.MinMaxRect(0.0f, 0.0f, 1.0f, 1.0f);
    /// ビューポートサイズ.
    public Rect ViewPortRect { get { return m_rect; } set { m_rect = value; } }
    /// <summary> 自動で射影行列を更新 </summary>
    bool m_enableUpdateProj = false;
    /// <summary> 自動で射影行列を更新 </summary>
    public bool EnableUpdareProjectionMatrix { get { return m_enableUpdateProj; } set { m_enableUpdateProj = value; } }
    /// <summary> SceneRendererオブジェクト </summary>
    private SceneRenderer m_sceneObject = null;

    /// カスタムの射影行列で更新.
    bool m_enableCustomUpdateProj = true;
    /// <summary>
    /// Holds the last applied value of m_enableCustomUpdateProj, so LateUpdate reacts to a change
    /// even when automatic updates are off. Both start true, so nothing is applied until one of
    /// them changes or m_enableUpdateProj is set.
    /// </summary>
    bool m_prevEnableCustomUpdateProj = true;
    public bool EnableCustomUpdateProj { get { return m_enableCustomUpdateProj; } set { m_enableCustomUpdateProj = value; } }

    //------------------------------------------------------------------
    //! @brief		アクティブかどうか
    public bool ActiveSceneRenderer
    {
        get
        {
            // Reports false when Start found no SceneRenderer; the setter likewise does nothing
            // then.
            if (m_sceneObject) { return m_sceneObject.gameObject.activeInHierarchy; }
            return false;
        }
        set
        {
            if (m_sceneObject)
            {
                m_sceneObject.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// カメラ.
    /// 
    /// 　for debug.
    /// 
    /// </summary>
    public float Width = 0;
    /// <summary>
    /// Width is added to the doubled aspect for the left orthographic bound and Width2 for the
    /// right bound; 0 leaves the frustum symmetric.
    /// </summary>
    public float Width2 = 0;
    public bool ismat = true;
    public Matrix4x4 matrix = Matrix4x4.identity;


    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        if (!m_useRenderTexture)
        {
            return;
        }
        // Cleared first so that every early return below leaves the camera in letterbox mode; it
        // is set back to true only once a target texture exists.
        m_useRenderTexture = false;

        GameObject go = null;

        if (SceneManager.Instance != null)
        {
            go = SceneManager.Instance.gameObject;
        }
        
        if (!go)
        {
            return;
        }

        SceneUIScript component = go.GetComponentInChildren<SceneUIScript>();
        if (!component)
        {
            return;
        }

        //レンダーテクスチャを定義
        m_sceneObject = component.sceneRenderer;
        if (!m_sceneObject)
        {
            return;
        }

        // GetRenderTexture may return null (SceneRenderer skips creating it on short screens);
        // then targetTexture stays null and letterbox mode is kept.
        camera.targetTexture = m_sceneObject.GetRenderTexture();
        if (camera.targetTexture != null)
        {
            m_sceneObject.SetUIActive(true);
            // Puts the UI camera 0.1 above this camera's depth so it draws afterwards.
            component.SetCameraDepth(camera.depth + 0.1f);
            
            m_useRenderTexture = true;
        }

        // Reached only when a SceneRenderer was found; earlier returns leave the projection to
        // LateUpdate.
        UpdateProjectionMatrix();
    }

    void OnDestroy()
    {
        // Returns the shared SceneRenderer to its base scale and hides it, since it outlives this
        // camera.
        if (m_sceneObject) { m_sceneObject.Reset(); }
    }


    void LateUpdate()
    {
        // Runs while automatic updates are on, or for one frame after EnableCustomUpdateProj is
        // toggled.
        if (m_enableUpdateProj || m_enableCustomUpdateProj != m_prevEnableCustomUpdateProj)
        {
            if (m_enableCustomUpdateProj) UpdateProjectionMatrix();
            else if (m_prevEnableCustomUpdateProj)
            {
                // Only when custom projection was previously active, hands projection and aspect
                // back to Unity's own computation.
                camera.ResetProjectionMatrix();
                camera.ResetAspect();
            }
            m_prevEnableCustomUpdateProj = m_enableCustomUpdateProj;
        }
    }

    /// <summary>
    /// 射影行列を計算.
    /// </summary>
    public void UpdateProjectionMatrix()
    {
        if(m_useRenderTexture)
        {
            if (m_sceneObject)
            {
                // In texture mode the SceneRenderer quad is scaled by ViewPortRect instead of
                // camera.rect being changed.
                m_sceneObject.SetScale(new Vector2(m_rect.width, m_rect.height));
            }
            // Example: 640 × 1 / (1136 × 1) ≈ 0.563 for a full viewport; a half-height viewport
            // doubles it to ≈ 1.127.
            m_aspect = (width * m_rect.width) / (height * m_rect.height);
        }
        else
        {
            Rect rect = CalcAspectRect(width, height);

            // アスペクト比を維持したカメラのRectを計算.
            SetAspectRect(rect);

            // Read after camera.rect is set, so this is the pixel aspect of the letterboxed rect.
            m_aspect = camera.aspect;
        }
        
        Matrix4x4 projmat;
        if (camera.isOrthoGraphic)
        {
            // The orthographic volume spans 2 units vertically and does not use
            // camera.orthographicSize.
            float screenH = 2.0f;

            // 射影行列計算.
            float aspect = m_aspect * 2.0f;
            // With ViewPortRect width 1, camera.rect.x 0 and aspect 0.563, left/right become ∓0.5
            // × 1.127 = ∓0.563 once multiplied below.
            float left = (-0.5f) * m_rect.width + camera.rect.x;
            float right = (0.5f) * m_rect.width + camera.rect.x;
            // With ViewPortRect height 1, bottom = -0.5 and top = 0.5, scaled by screenH to -1..1.
            float bottom = -1.0f + 0.5f / m_rect.height;
            float top = 1.0f + bottom;

            float nearz = camera.nearClipPlane;
            float farz = camera.farClipPlane;

            CalcProjMatrixOffCenter(out projmat, left * (aspect + Width), right * (aspect + Width2),
                bottom * screenH, top * screenH, nearz, farz);
        }
        else
        {
            //-- 視野角.
            float fov = camera.fov;
            //-- アスペクト比.
            float aspect = m_aspect;
            //-- 最近距離ニアクリップ面は何？.
            float nearz = camera.nearClipPlane;
            //-- 最遠距離ファークリップ面は何？.
            float farz = camera.farClipPlane;

            // Example: fov 60, near 0.3, height 1 gives 0.3 × tan 30° × 2 ≈ 0.346 for frustumH;
            // the full height runs from bottom -0.5 × frustumH to top 0.5 × frustumH.
            float scaleH = 2.0f * m_rect.height;
            float frustumH = Mathf.Abs(nearz * Mathf.Tan(Mathf.Deg2Rad * fov / 2)) * scaleH;
            float frustumW = (aspect) * frustumH;

            //取り出すクライアントの領域の広さ、取り出している部分領域の比率0（0％）から1（100％）を指定
            float left = (-1.0f + 0.5f / m_rect.width);
            // left = -1 + 0.5 / width: width 1 gives -0.5..0.5 (centred), width 0.5 gives 0..1,
            // shifting the frustum fully to one side.
            float right = (1.0f + left);
            float bottom = (-1.0f + 0.5f / m_rect.height);
            float top = 1.0f + bottom;

            CalcProjMatrixOffCenter(out projmat, left * frustumW, right * frustumW, bottom * frustumH, top * frustumH, nearz, farz);

        }

        camera.projectionMatrix = projmat;
    }



    /// <summary>
    /// 射影行列のオフセット定義付き作成.
    /// </summary>
    void CalcProjMatrixOffCenter(out Matrix4x4 outproj,
                                        float inleft, float inright,
                                        float inbottom, float intop,
                                        float innear, float infar)
    {
        // Full extents of the volume; equal near and far, or zero width or height, divide by zero
        // below.
        float w = inright - inleft;
        float h = intop - inbottom;
        float f = infar - innear;

        if (camera.isOrthoGraphic)
        {

            // Orthographic matrix in the OpenGL convention with depth mapped to -1..1, except m02,
            // which adds -camera.rect.x times view z to clip x; this is 0 when the viewport starts
            // at x 0.
            outproj.m00 = 2.0f / w;
            outproj.m01 = 0.0f;
            outproj.m02 = -camera.rect.x;                 // ビューポートの位置を取得.
            outproj.m03 = -(inright + inleft) / w;
            outproj.m10 = 0.0f;
            outproj.m11 = 2.0f / h;
            outproj.m12 = 0.0f;
            outproj.m13 = -(intop + inbottom) / h;
            outproj.m20 = 0.0f;
            outproj.m21 = 0.0f;
            outproj.m22 = -2.0f / f;
            outproj.m23 = -(infar + innear) / f;
            outproj.m30 = 0.0f;
            outproj.m31 = 0.0f;
            outproj.m32 = 0.0f;
            outproj.m33 = 1.0f;
        }
        else
        {
            // Perspective frustum in the OpenGL convention; m32 = -1 makes w equal to -z for the
            // perspective divide.
            outproj.m00 = (2.0f * innear) / w;
            outproj.m01 = 0.0f;
            outproj.m02 = (inleft + inright) / w;
            outproj.m03 = 0.0f;
            outproj.m10 = 0.0f;
            outproj.m11 = (2.0f * innear) / h;
            outproj.m12 = (intop + inbottom) / h;
            outproj.m13 = 0.0f;
            outproj.m20 = 0.0f;
            outproj.m21 = 0.0f;
            outproj.m22 = -(infar + innear) / f;
            outproj.m23 = -(2.0f * innear * infar) / f;
            outproj.m30 = 0.0f;
            outproj.m31 = 0.0f;
            outproj.m32 = -1.0f;
            outproj.m33 = 0.0f;
        }
    }

    /// <summary>
    /// 元にしたサイズで (1.0f x 1.0f) としたカメラの Rect を計算.
    /// </summary>
    private Rect CalcAspectRect(float _width, float _height)
    {
        // Letterbox rect in normalized viewport units, centred on screen. Equal aspects leave the
        // full 0,0,1,1 rect.
        float srcAspect = _width / _height;
        float canvasAspect = (float)Screen.width / (float)Screen.height;
        
        Rect rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

        // Screen narrower than the design size: bars top and bottom. Example: design 0.5634 and
        // screen 0.5625 give height 0.9984 and y 0.0008.
        if (canvasAspect < srcAspect)
        {
            float camAspect = canvasAspect / srcAspect;
            rect.x = 0.0f;
            rect.y = (1.0f - camAspect) / 2.0f;
            rect.width = 1.0f;
            rect.height = camAspect;
        }
        else if (canvasAspect > srcAspect)
        {
            // Screen wider than the design size: bars left and right. Example: screen 1536x2048
            // (0.75) gives width 0.7512 and x 0.1244.
            float camAspect = srcAspect / canvasAspect;
            rect.x = (1.0f - camAspect) / 2.0f;
            rect.y = 0.0f;
            rect.width = camAspect;
            rect.height = 1.0f;
        }

        // With a target texture the rect is refit vertically to the texture and any screen-based
        // result is overridden, except that height is multiplied onto its current value.
        if (camera.targetTexture != null)
        {
            float renderTargetAspect = (float)camera.targetTexture.height / (float)camera.targetTexture.width;

            // Example: 512x1024 texture (ratio 2) and design 640x1136 give mulval 1.775 / 2 =
            // 0.8875, y 0.05625 and width 1. This is centred only if height was 1 before.
            float mulval = (1.0f / srcAspect) / renderTargetAspect;
            rect.height *= mulval;

            rect.y = (1.0f - mulval) / 2.0f;
            rect.x = 0.0f;
            rect.width = 1.0f;
        }

        return rect;
    }

    /// <summary>
    /// Reapplies only the viewport rect; m_aspect and the projection matrix are left as they were.
    /// </summary>
    public void UpdateAspectRect()
    {
        // アスペクト比を維持したカメラのRectを計算
        Rect rect = CalcAspectRect(width, height);
        SetAspectRect(rect);
    }

    /// <summary>
    /// Offsets the rect by ViewPortRect's position and scales its size by ViewPortRect's size; the
    /// default 0,0,1,1 leaves it unchanged.
    /// </summary>
    void SetAspectRect(Rect _rect)
    {
        _rect.x += m_rect.x;
        _rect.y += m_rect.y;
        _rect.width *= m_rect.width;
        _rect.height *= m_rect.height;

        // アスペクト比を維持したカメラのRectをビューポートでクリップ.
        camera.rect = _rect;
    }


    /// <summary>
    // ワールド座標をスクリーン座標へ.
    /// </summary>
    public static Vector3 WorldToScreenPoint(Vector3 _pos)
    {
        // Uses only Camera.main; returns Vector3.zero when there is no main camera.
        AspectCamera com = Camera.main ? Camera.main.GetComponent<AspectCamera>() : null;
        if (com)
        {
            return com.__WorldToScreenPoint(_pos);

        }
        else
        {
            if (Camera.main)
            {
                return Camera.main.WorldToScreenPoint(_pos);
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    // ワールド座標をスクリーン座標へ.
    /// </summary>
    private Vector3 __WorldToScreenPoint(Vector3 _pos)
    {
        Vector3 ret = Vector3.zero;

        if (m_useRenderTexture && m_sceneObject)
        {
            // Temporarily applies the viewport rect so the result is in texture pixels, then scales
            // it to screen pixels. The original rect is restored afterwards.
            Rect rect = camera.rect;
            SetAspectRect(new Rect(0.0f, 0.0f, 1.0f, 1.0f));
            ret = camera.WorldToScreenPoint(_pos);

            // Converts texture pixels to screen pixels. Example: x 256 on a 512-wide texture and a
            // 1080-wide screen gives 540.
            ret.x = ret.x / camera.targetTexture.width * Screen.width;
            ret.y = ret.y / camera.targetTexture.height * Screen.height;

            camera.rect = rect;
        }
        else
        {
            ret = camera.WorldToScreenPoint(_pos);
        }
        return ret;
    }
}
