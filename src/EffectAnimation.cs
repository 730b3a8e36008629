using UnityEngine;

/// <summary>
/// エフェクト: where a character event attaches it and how long it lives.
/// </summary>
public class EffectAnimation : MonoBehaviour
{
	/// <summary>Name of the character's child to attach to; null attaches to the character.</summary>
	public string attachName = null;

	[SerializeField]
	private float m_life_time = 1.0f;	// 寿命(秒)

	/// <summary>
	/// オートデリート: the effect is destroyed after its lifetime.
	/// </summary>
	public void AutoDelete()
	{
		Destroy( gameObject, m_life_time );
	}
}
