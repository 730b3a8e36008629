/*
 * Animates an owner's number from its current value to ToNumber over Dulation seconds when an
 * OnExecAnimation message arrives. A count sound plays whenever the shown value changes, and
 * OnEndNumberAnime is sent to the listener at the end. The m_is_playing flag allows only one run
 * at a time.
 */
using System.Collections;
using UnityEngine;

//! 数字カウント
public class MenuCommonNumberCountAnime : MonoBehaviour
{
    [SerializeField]
    private int m_toNumber;

    public int ToNumber
    {
        get { return m_toNumber; }
        set { m_toNumber = value; }
    }

    [SerializeField]
    private float m_dulation = 1.0f;

    public float Dulation
    {
        get { return m_dulation; }
        set { m_dulation = value; }
    }

    [SerializeField]
    private AudioClip m_seCount;
	public AudioClip SECount
	{
		get { return m_seCount; }
		set { m_seCount = value; }
	}

	private bool m_is_playing = false;

	public bool IsNowPlaying
	{
		get { return m_is_playing; }
	}

	private void OnExecAnimation(MenuCommonNumberAnimeParam prm)
	{
		// A request that arrives during a run is dropped, not queued.
		if(IsNowPlaying) return;
        m_is_playing = true;
        StartCoroutine(CountAnimation(prm));
	}

    private IEnumerator CountAnimation(MenuCommonNumberAnimeParam _prm)
	{
        var owner = _prm.owner;
        var anime_event_listener = _prm.listener;
        // The flag is cleared here too, so a missing owner doesn't block later requests.
        if (!owner)
        {
            m_is_playing = false;
            yield break;
        }

		int start_num = owner.Number;
        // Starting one below makes the first frame count as a change, so the sound plays at least
        // once.
        int pre_num = owner.Number - 1;
		float time = 0.0f;
		
		while(time < m_dulation)
        {
			time += Time.deltaTime;
			float rat = Mathf.Min(time/m_dulation,1.0f);
			
			// The cast truncates: counting 0 to 10 over 1 s, at time 0.55 this shows 5. Because
			// rat is clamped to 1, the last frame lands exactly on ToNumber. If Dulation is zero
			// or less, the loop is skipped.
			owner.Number = (int)Mathf.Lerp(start_num,ToNumber,rat);
            owner.UpdateNumberIcon(true);
            if (owner.Number != pre_num && m_seCount)
                AudioSource.PlayClipAtPoint(m_seCount, Vector3.zero);
            pre_num = owner.Number;
            yield return null;
		}

        m_is_playing = false;
        // The listener receives this GameObject, and no error occurs if it has no handler.
        anime_event_listener.SendMessage("OnEndNumberAnime", gameObject, SendMessageOptions.DontRequireReceiver);
    }

}//class MenuCommonNumberCountAnime
