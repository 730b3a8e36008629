// Replacement for NGUI: tweens a widget's alpha.
using UnityEngine;

/// <summary>
/// Tweens the alpha of the UIWidget on the same object from from to to.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1.0f;
	public float to = 1.0f;

	UIWidget m_widget;

	protected override void OnUpdate(float factor)
	{
		if (m_widget == null) m_widget = GetComponent<UIWidget>();
		m_widget.alpha = from * (1.0f - factor) + to * factor;
	}
}
