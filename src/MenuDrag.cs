using UnityEngine;

/// <summary>
/// ドラッグで移動するオブジェクト.
/// </summary>
public class MenuDrag : MonoBehaviour
{
	/// <summary>p_ui_rootオブジェクト: the UIRoot above this object, null without one.</summary>
	private UIRoot m_root = null;

	/// <summary>初期化: finds the UIRoot the way MenuFlick does, up to the top-most transform.</summary>
	void Awake()
	{
		for( Transform cur_tm = transform ; cur_tm != null ; cur_tm = cur_tm.parent ){
			m_root = cur_tm.gameObject.GetComponent<UIRoot>();
			if( m_root != null ){ break; }
		}
	}

	/// <summary>ドラッグ: the object moves by the drag, scaled to UI units as MenuFlick scales it.</summary>
	private void OnDrag( Vector2 _delta )
	{
		transform.localPosition += (Vector3)( NGUIUtilPos.GetAdjustRation( m_root ) * _delta );
	}
}
