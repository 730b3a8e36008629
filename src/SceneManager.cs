using UnityEngine;

/// <summary>
/// Sits on the game's root object, which also holds the scene UI (SceneUIScript). It ends local
/// scenes.
/// </summary>
public class SceneManager : MonoBehaviour
{
	//---------------------------------------
	// 内部変数
	//---------------------------------------

	// インスタンス.
	private static SceneManager s_Instance = null;

	public static SceneManager Instance { get { return s_Instance; } }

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

	//---------------------------------------
	/// <summary>
	/// Ends the local scene that holds _obj: walks up to the object with the LocalSceneManager and
	/// destroys it at the end of the frame. An object outside every local scene ends nothing.
	/// </summary>
	//---------------------------------------
	public static void RequestEndScene( GameObject _obj )
	{
		Transform t = _obj.transform;
		while ( t != null && t.gameObject.GetComponent<LocalSceneManager>() == null )
		{
			t = t.parent;
		}

		if ( t != null )
		{
			Object.Destroy( t.gameObject );
		}
	}
}
