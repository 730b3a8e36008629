using UnityEngine;

/// <summary>
/// Sits on the game's root object. Its Awake creates the UI control manager, and the static calls
/// lock and unlock UI input through it.
/// </summary>
public class GameManager : MonoBehaviour
{
	//---------------------------------------
	// 内部変数
	//---------------------------------------

	// UI制御マネージャ.
	private UICtrlManager m_ui_ctrl_manager = null;

	//=========================================
	// メンバ関数
	//=========================================

	//---------------------------------------
	// 初期化を行います.
	//---------------------------------------
	void Awake()
	{
		// Only the first manager to call Initialize becomes UICtrlManager.Instance.
		m_ui_ctrl_manager = new UICtrlManager();
		m_ui_ctrl_manager.Initialize();
	}

	//---------------------------------------
	/// <summary>
	/// Locks UI input: every active UICamera is switched off.
	/// </summary>
	//---------------------------------------
	public static void DisableUIControl()
	{
		UICtrlManager.DisableControl( ControlType.Menu );
	}

	//---------------------------------------
	/// <summary>
	/// Unlocks UI input: every active UICamera is switched on.
	/// </summary>
	//---------------------------------------
	public static void EnableUIControl()
	{
		UICtrlManager.EnableControl( ControlType.Menu );
	}
}
