// Replacement for NGUI: the sound helper.
using UnityEngine;

/// <summary>
/// Plays the UI's sounds.
/// </summary>
public static class NGUITools
{
	/// <summary>Volume of every sound played here; 0 mutes them.</summary>
	public static float soundVolume = 1.0f;

	/// <summary>
	/// Plays the clip once at volume × soundVolume. The pitch is not applied by the stand-in's one-shot audio.
	/// </summary>
	public static void PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip != null && soundVolume > 0.01f)
		{
			AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume * soundVolume);
		}
	}
}
