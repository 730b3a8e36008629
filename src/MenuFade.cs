using UnityEngine;

/// <summary>
/// Darkens the screen with the full-screen black widget on this object by driving its alpha. It
/// starts clear. The static calls work through the last instance that woke.
/// </summary>
public class MenuFade : MonoBehaviour
{
	//---------------------------------------
	// 内部変数
	//---------------------------------------

	// フェードアウトにかける時間（秒）.
	[SerializeField]
	private float m_fade_time = 1.0f;

	// インスタンス.
	private static MenuFade s_this = null;

	// 黒ウィジェット.
	private UIWidget m_widget = null;
	// フェードアウト中か.
	private bool m_is_play = false;
	// フェードの経過時間.
	private float m_now_time = 0.0f;

	//=========================================
	// メンバ関数
	//=========================================

	//---------------------------------------
	// 初期化を行います.
	//---------------------------------------
	void Awake()
	{
		s_this = this;
		m_widget = GetComponent<UIWidget>();
		m_widget.alpha = 0.0f;
	}

	//---------------------------------------
	// 破棄時の処理.
	//---------------------------------------
	void OnDestroy()
	{
		if ( s_this == this )
		{
			s_this = null;
		}
	}

	//---------------------------------------
	// 毎フレームの更新.
	//---------------------------------------
	void Update()
	{
		if ( !m_is_play )
		{
			return;
		}

		// Alpha runs 0 to 1 over the fade time, e.g. 0.25 at 0.25 s of 1 s.
		m_now_time += Time.deltaTime;
		if ( m_now_time >= m_fade_time )
		{
			m_now_time = m_fade_time;
			m_is_play = false;
		}
		m_widget.alpha = m_now_time / m_fade_time;
	}

	//---------------------------------------
	/// <summary>
	/// Clears the screen at once and stops a running fade.
	/// </summary>
	//---------------------------------------
	public static void ResetFadeOut()
	{
		s_this.m_is_play = false;
		s_this.m_now_time = 0.0f;
		s_this.m_widget.alpha = 0.0f;
	}

	//---------------------------------------
	/// <summary>
	/// Darkens the screen over the fade time, going on from where it is; with _immediate it is dark
	/// at once.
	/// </summary>
	//---------------------------------------
	public static void PlayFadeOut( bool _immediate )
	{
		if ( _immediate )
		{
			s_this.m_is_play = false;
			s_this.m_now_time = s_this.m_fade_time;
			s_this.m_widget.alpha = 1.0f;
			return;
		}

		s_this.m_is_play = true;
	}

	//---------------------------------------
	/// <summary>
	/// True once the screen is fully dark.
	/// </summary>
	//---------------------------------------
	public static bool IsFadeOut()
	{
		return s_this.m_widget.alpha >= 1.0f;
	}
}
