using UnityEngine;
using System.Collections;

public class SceneCapture : MonoBehaviour 
{
    private static SceneCapture sm_inctance = null;
    /// <summary> キャプチャ結果として保持するテクスチャ </summary>
    private Texture2D m_texture;

	private bool m_is_capturing;

    /// <summary> アウェイク </summary>
    void Awake()
    {
        // Only the first instance registers and allocates a texture; later ones are never used by
        // the static API.
        if (sm_inctance != null) { return; }
        sm_inctance = this;

        int width = Screen.width;
        int height = Screen.height;
        // Sized to the screen at Awake. Capture reads the screen size again when it runs and resizes
        // the texture to it.
        m_texture = new Texture2D(width, height, TextureFormat.RGB24, true);
    }
	
    void OnDestroy()
    {
        if (m_texture != null)
        {
            Destroy(m_texture);
            m_texture = null;
        }
    }

    /// <summary> コルーチン対応 </summary>
    IEnumerator CaptureCoroutine()
    {
        // ReadPixels must run after the frame is fully rendered, so the coroutine waits for end of
        // frame.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        if (m_texture.width != width || m_texture.height != height)
        {
            m_texture.Resize(width, height);
        }

        m_texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        m_texture.Apply();

        m_is_capturing = false;
    }
    /// <summary> 実際に撮影処理 </summary>
    public static void RunCapture()
    {
        if (sm_inctance == null) { return; }
		// Stays true until the coroutine has applied the pixels.
		sm_inctance.m_is_capturing = true;
        sm_inctance.StartCoroutine(sm_inctance.CaptureCoroutine());
    }

	public static bool IsCapturing
	{
		get
		{
			if (sm_inctance == null) { return false; }
			return sm_inctance.m_is_capturing;
		}
	}

    /// <summary> 撮影結果を取得 </summary>
    public static Texture2D CapturedTexture
    {
        get
        {
            if (sm_inctance == null) { return null; }
            return sm_inctance.m_texture;
        }
    }
}
