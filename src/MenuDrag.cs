using UnityEngine;

/// <summary>
/// ドラッグで移動するオブジェクト.
/// </summary>
public class MenuDrag : MonoBehaviour
{
	/// <summary>ドラッグ: the object moves by the drag.</summary>
	private void OnDrag( Vector2 _delta )
	{
		transform.localPosition += (Vector3)_delta;
	}
}
