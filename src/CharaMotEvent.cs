/*
 * Receivers for animation events on a character: they forward a hit through SendMessage, play a
 * sound clip at the character's position, and spawn an effect prefab parented under a named child
 * transform.
 */
using UnityEngine;

/// <summary>
/// CHARAモーションイベントクラス.
/// </summary>
public class CharaMotEvent : MonoBehaviour
{
	public enum FOOT_TYPE
	{
		LEFT = 0,
		RIGHT
	}
	
	/// <summary>
	/// ヒットイベント.
	/// </summary>
	public void OnMotEventHit()
	{
		this.gameObject.SendMessage("CallHit", SendMessageOptions.DontRequireReceiver);
	}

	
	/// <summary>
	/// 足音イベント.
	/// </summary>
	public void OnMotEventFootSE(FOOT_TYPE _type)
	{
	}
	
	/// <summary>
	/// SEイベント.
	/// </summary>
	public void OnMotEventSE(AudioClip _seClip)
	{
		AudioSource.PlayClipAtPoint(_seClip, gameObject.transform.position);
	}
	
	/// <summary>
	/// エフェクトイベント.
	/// </summary>
	public void OnMotEventEffect(GameObject _effect)
	{
		Transform tf = transform;
		
		// エフェクト側に指定があれば、そこから一致したものを検索.
		EffectAnimation ea = _effect.GetComponent<EffectAnimation>();
		if(ea && ea.attachName != null)
		{
			// The search includes this object and takes the first transform whose name matches; if
			// none matches, the effect attaches to the character's own transform.
			Transform[] tfs = GetComponentsInChildren<Transform>();
			foreach(Transform child in tfs)
			{
				if(child.name == ea.attachName)
				{
					tf = child;
					break;
				}
			}
		}
			
		// エフェクト召喚.
		GameObject go = Instantiate(_effect, tf.position, tf.rotation) as GameObject;
		
		// 親子付け.
		go.transform.parent = tf;
		
		// オートデリート.
		go.SendMessage("AutoDelete", SendMessageOptions.DontRequireReceiver);
	}
}
