/*
 * Copies what a camera renders into a pooled temporary RenderTexture from OnRenderImage for a set
 * number of frames, then disables itself so copying stops. Begin attaches or reuses the component
 * and re-arms it with the default of one frame. Start creates the texture at the camera's pixel
 * size unless one already exists. IsCaptured turns true once a frame has been copied. The texture
 * goes back to the pool through DeleteTexture, CreateTexture or OnDestroy.
 */
using UnityEngine;

/// <summary>
/// 
/// カメラで見たモノを取得.
/// <remarks>
/// プラットフォームによっては、フレームの変わり目としなくても取得できる
/// RenderTextureしか使えない
/// ポストエフェクトを考慮してOnRenderImage使用
/// トランスペアレンシー系のエフェクトが反映されない
/// </remarks>
/// 
/// </summary>
public class CameraCapture : MonoBehaviour 
{
    /// <summary> 取得した内容を保存するRenderTexture </summary>
    private RenderTexture m_texture = null;

    /// <summary> 何フレーム取得するか </summary>
    private int m_captureFrame;
    /// <summary> 取得したフレーム </summary>
    private int m_captureCount;

    /// <summary> 取得したフレームを返す </summary>
    public RenderTexture CaptureTexture { get { return m_texture; } }

    /// <summary>
    /// 何フレーム取得するか
    /// 
    ///  0：撮影しない
    /// 
    /// </summary>
    public int CaptureFrame
    {
        get { return m_captureFrame; }
        set
        {
            // Changing the frame count restarts counting; 0 disables the component, so
            // OnRenderImage is no longer called.
            m_captureFrame = value;
            m_captureCount = 0;
            
            // 撮影しないモードへ.
            if (m_captureFrame == 0) { this.enabled = false; }
        }
    }
    /// <summary>
    /// 撮影したかどうかを返す
    /// 
    ///  1以上:撮影完了時に
    /// 
    /// </summary>
    public bool IsCaptured
    { 
        // True from the first copied frame, even if more frames were requested.
        get { return (m_captureCount > 0); } 
    }

    /// <summary>
    /// 開始時の初期化
    /// </summary>
    void Initialize()
    {
        //-- デフォルトで1フレーム取得.
        m_captureFrame = 1;
        m_captureCount = 0;
        // Re-enabling is what restarts capture, because a disabled component receives no
        // OnRenderImage. It disables again when there is no camera.
        this.enabled = true;

        if (!camera)
        {
            this.enabled = false;
            return;
        }
    }

    // Use this for initialization
    void Start()
    {
        Initialize();

        if (!m_texture)
        {
            int width = Mathf.RoundToInt(camera.pixelWidth);
            int height = Mathf.RoundToInt(camera.pixelHeight);
            CreateTexture(width, height);
        }
    }

    void OnDestroy()
    {
        if (m_texture)
        {
            RenderTexture.ReleaseTemporary(m_texture);
        }
    }

    /// <summary>
    /// スクリーンショットを取る準備
    /// </summary>
    public static CameraCapture Begin(Camera _camera)
    {
        CameraCapture cap = _camera.GetComponent<CameraCapture>();
        // A newly added component runs Start later, which creates the texture and calls Initialize
        // again.
        if(!cap) cap = _camera.gameObject.AddComponent<CameraCapture>();
        if(cap) cap.Initialize();

        return cap;
    }

    /// <summary>
    /// RenderTextureを作成する.
    /// </summary>
    public RenderTexture CreateTexture(int _width, int _height, int _depthBuffer = 8,
                                       RenderTextureFormat _format = RenderTextureFormat.ARGB32,
                                       RenderTextureReadWrite _readWrite = RenderTextureReadWrite.Default)
    {
        if (m_texture)
        {
            // Any previous texture is returned to the pool before a new one is taken.
            DeleteTexture();
        }
        m_texture = RenderTexture.GetTemporary(_width, _height,
                                               _depthBuffer, _format, _readWrite);
        m_texture.name = "CapturRenderTexture";

        return m_texture;
    }

    /// <summary>
    /// RenderTextureを破棄する.
    /// </summary>
    public void DeleteTexture()
    {
        if (m_texture)
        {
            RenderTexture.ReleaseTemporary(m_texture);
            m_texture = null;
        }
    }

    void OnRenderImage(RenderTexture _source, RenderTexture _destination)
    {
        // The image is passed through first, so the camera's own output is unchanged.
        Graphics.Blit(_source, _destination);

        if (m_texture!=null)
        {
            Graphics.Blit(_source, m_texture);

            // A negative frame count copies every frame and never disables.
            if (m_captureFrame > 0)
            {
                ++m_captureCount;
                // Example: with CaptureFrame 3, the third copied frame disables the component.
                if (m_captureCount >= m_captureFrame) { this.enabled = false; }
            }
        }
    }
}
