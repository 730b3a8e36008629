using UnityEngine;

/// <summary>
/// Sits on the root of each local scene (LS_TITLE, LS_PUZZLE, ...). The last one that woke is the
/// scene shown now.
/// </summary>
public class LocalSceneManager : MonoBehaviour
{
	//---------------------------------------
	// 内部変数
	//---------------------------------------

	// 現在のシーン.
	private static LocalSceneManager s_Instance = null;

	public static LocalSceneManager Instance { get { return s_Instance; } }

	/// <summary>
	/// The scene's root object.
	/// </summary>
	public GameObject Current { get { return gameObject; } }

	//=========================================
	// メンバ関数
	//=========================================

	//---------------------------------------
	// 初期化を行います.
	//---------------------------------------
	void Awake()
	{
		s_Instance = this;
	}

	//---------------------------------------
	// 破棄時の処理.
	//---------------------------------------
	void OnDestroy()
	{
		if ( s_Instance == this )
		{
			s_Instance = null;
		}
	}
}
