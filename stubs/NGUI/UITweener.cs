// Replacement for NGUI: the base of the tweens (linear only).
using UnityEngine;

/// <summary>
/// Animates a value from its start to its end over duration seconds of frames. It plays from when it starts;
/// at the end it switches itself off and sends callWhenFinished to eventReceiver.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1.0f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float m_factor = 0.0f;
	float m_direction = 1.0f;

	/// <summary>
	/// Back to the start of the current direction.
	/// </summary>
	public void Reset()
	{
		m_factor = (m_direction > 0.0f) ? 0.0f : 1.0f;
		OnUpdate(m_factor);
	}

	/// <summary>
	/// Plays on from where it is, forwards or backwards.
	/// </summary>
	public void Play(bool forward)
	{
		m_direction = forward ? 1.0f : -1.0f;
		enabled = true;
	}

	public void Update()
	{
		m_factor = Mathf.Clamp01(m_factor + m_direction * Time.deltaTime / duration);
		OnUpdate(m_factor);

		if ((m_direction > 0.0f) ? (m_factor >= 1.0f) : (m_factor <= 0.0f))
		{
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Applies the value at factor (0 start, 1 end).
	/// </summary>
	protected abstract void OnUpdate(float factor);
}
