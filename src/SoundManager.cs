/*
 * Runs one background-music player through static fields that the first SoundManager instance to
 * wake up owns, and passes sound effects on to NGUITools. The owner makes child GameObjects
 * holding AudioSources: a main "BGM" source, and a "BGM_LOOP" source that starts after a delay and
 * loops its own clip. PlayBGM, FadeBGM and SetVolumeBGM only change the shared state. Update, run
 * by the owner each frame, moves fades forward, turns the loop source into the main one once the
 * intro stops, and starts a reserved clip when nothing is playing. The output volume of each
 * source is the track volume times the master volume.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Main source; Update can swap it for the loop source once the intro has finished.
	/// </summary>
	private static AudioSource		m_bgm;
	/// <summary>
	/// Looping source; it exists only after PlayBGM was given a loop clip.
	/// </summary>
	private static AudioSource		m_bgm_loop;
	private static AudioSource		m_bgmPrev;
	private static AudioClip		m_bgmReserve;
	/// <summary>
	/// When set, Update stops both sources once a fade reaches its end; FadeBGM, SetVolumeBGM and
	/// PlayBGM clear it.
	/// </summary>
	private static bool				m_bgmStopFadeEnd;
	/// <summary>
	/// A fade runs while m_bgmFadeNowTime is below m_bgmFadeTime, so making them equal ends it.
	/// </summary>
	private static float			m_bgmFadeTime;
	private static float			m_bgmFadeNowTime;
	private static float			m_bgmFadeNextVolume;
	private static float			m_bgmFadeBaseVolume;
	/// <summary>
	/// Track volume before master scaling; GetVolumeBGM returns this value.
	/// </summary>
	private static float			m_bgmVolume = 1.0f;
	private static float			m_bgmMasterVolume = 1.0f;
	/// <summary>
	/// Kept so ResumeBGM can work out how much of the delay is left.
	/// </summary>
	private static float			m_bgmLoopDelay;
	/// <summary>
	/// Owning instance; static calls that create sources parent them under its transform.
	/// </summary>
	private static SoundManager	m_this;

	/**
	 * BGMのマスターボリューム.
	 */
	public static float MasterVolumeBGM
	{
		get
		{
			return m_bgmMasterVolume;
		}
		set
		{
			m_bgmMasterVolume = value;
			// Applies the current track volume again so the new master takes effect at once; this
			// also cancels any running fade and its stop-at-end flag.
			SetVolumeBGM( m_bgmVolume );
		}
	}

	/**
	 * 処理開始.
	 */
	private void Awake()
	{
		// Later instances leave the shared state alone and do nothing in Update.
		if ( m_this == null )
		{
			m_this = this;

			// BGM用のAudiosourceを作る.
			m_bgm = CreateAudioSoruce( "BGM" );
		}
	}

	/**
	 * 終了.
	 */
	private void OnDestroy()
	{
		// Only the owner tears the sources down, so destroying any other instance leaves the music
		// playing.
		if ( m_this == this )
		{
			// BGM用のAudiosourceを削除する.
			if ( m_bgm )
			{
				DeleteAudioSource( m_bgm );
				m_bgm = null;

			}

			if ( m_bgm_loop )
			{
				DeleteAudioSource( m_bgm_loop );
				m_bgm_loop = null;
			}

			if ( m_bgmPrev )
			{
				DeleteAudioSource( m_bgmPrev );
				m_bgmPrev = null;
			}

			m_bgmReserve = null;
			m_this = null;
		}
	}

	/**
	 * 更新.
	 */
	private void Update()
	{
		// Only the owning instance runs the shared state, so fades advance once a frame.
		if ( m_this != this || m_bgm == null )
		{
			return;
		}

		// BGMのフェードを行う.
		if ( m_bgmFadeNowTime < m_bgmFadeTime )
		{
			// フェードの時間を進める.
			m_bgmFadeNowTime += Time.deltaTime;
			if ( m_bgmFadeNowTime >= m_bgmFadeTime )
			{
				// Clamping lets rate reach exactly 1, so the end-of-fade branches run.
				m_bgmFadeNowTime = m_bgmFadeTime;
			}

			float	rate = m_bgmFadeNowTime / m_bgmFadeTime;

			// ボリュームを変更する.
			m_bgmVolume = ( m_bgmFadeNextVolume - m_bgmFadeBaseVolume ) * rate + m_bgmFadeBaseVolume;
			m_bgm.volume = m_bgmVolume * m_bgmMasterVolume;

			if ( m_bgm_loop != null )
			{
				m_bgm_loop.volume = m_bgmVolume * m_bgmMasterVolume;
			}

			if ( m_bgmPrev )
			{
				m_bgmPrev.volume = ( 1.0f - rate ) * m_bgmFadeBaseVolume * m_bgmMasterVolume;

				// 完全にフェードしたら停止.
				if ( rate >= 1.0f )
				{
					m_bgmPrev.Stop();
					DeleteAudioSource( m_bgmPrev );
					m_bgmPrev = null;
				}
			}

			// 完全にフェードしたら停止.
			if ( rate >= 1.0f )
			{
				if ( m_bgmStopFadeEnd )
				{
					m_bgm.Stop();
					if ( m_bgm_loop != null )
					{
						m_bgm_loop.Stop();
					}
					m_bgmStopFadeEnd = false;
				}
			}
		}

		// When the intro has stopped and the loop is playing, the loop source becomes the main
		// one, so later volume, stop and time calls act on it; its name stays "BGM_LOOP".
		if ( m_bgm.isPlaying == false )
		{
			if ( m_bgm_loop != null && m_bgm_loop.isPlaying )
			{
				DeleteAudioSource( m_bgm );
				m_bgm = m_bgm_loop;
			}
		}

		// 再生予約があり、BGMを再生していなければ再生する.
		if ( m_bgmReserve && m_bgm.isPlaying == false )
		{
			// The reserved clip is started with restart forced.
			PlayBGM( m_bgmReserve, true );
			m_bgmReserve = null;
		}
	}

	//--------------------------------------------
	#region サウンド管理
	//--------------------------------------------

	/**
	 * AudioSource作成.
	 */
	public static AudioSource		CreateAudioSoruce( string _name )
	{
		// AudioSourceを持った子供を作成する.
		GameObject	obj = new GameObject();
		obj.name = _name;
		// Needs m_this, so it only works after the owner's Awake.
		obj.transform.parent = m_this.transform;
		return obj.AddComponent<AudioSource>();
	}

	/**
	 * AudioSource削除.
	 */
	private static void DeleteAudioSource( AudioSource _audio )
	{
		Object.Destroy( _audio.gameObject );
	}

	#endregion

	//--------------------------------------------
	#region BGM系.
	//--------------------------------------------

	/**
	 * BGM再生.
	 */
	public static AudioSource		PlayBGM( AudioClip _clip, bool _restart = false, bool _loop = true, AudioClip _clip_loop = null, float _delay_loop = 0.0f )
	{
		// BGMのAudioSourceを設定する.
		if ( m_bgm.name == "BGM_LOOP" )
		{
			// A promoted loop source is let go as the main one; it is then either deleted below or
			// kept as the loop source when a new loop clip is given.
			m_bgm = null;
		}

		if ( _clip_loop == null  &&  m_bgm_loop != null )
		{
			DeleteAudioSource( m_bgm_loop );
			m_bgm_loop = null;
		}

		if ( m_bgm == null )
		{
			m_bgm = CreateAudioSoruce( "BGM" );
		}

		if ( _clip_loop != null  &&  m_bgm_loop == null )
		{
			m_bgm_loop = CreateAudioSoruce( "BGM_LOOP" );
		}

		// 再生している曲が違うか、再生中でない場合は再生する.
		if ( _restart || m_bgm.clip == null || !m_bgm.clip.Equals( _clip ) || m_bgm.isPlaying == false )
		{
            m_bgm.Stop();
			m_bgmStopFadeEnd = false;
			m_bgmFadeTime = 0.0f;
			m_bgmFadeNowTime = 0.0f;
			m_bgmFadeBaseVolume = 1.0f;
			// Cancels any running fade and resets the track volume to 1.
			m_bgmFadeNextVolume = 1.0f;

			m_bgm.clip = _clip;
			m_bgm.loop = _loop;
			m_bgmVolume = 1.0f;
			m_bgm.volume = m_bgmMasterVolume;
			m_bgm.Play();

			if ( _clip_loop != null )
			{
				m_bgm_loop.clip = _clip_loop;
				m_bgm_loop.loop = true;
				m_bgm_loop.volume = m_bgmMasterVolume;
				// The loop source starts _delay_loop seconds from now, separate from the main
				// source.
				m_bgm_loop.PlayDelayed( _delay_loop );
				m_bgmLoopDelay = _delay_loop;
			}

			// 予約を削除しておく.
			DeleteReserveBGM();
		}

		return m_bgm;
	}

	/**
	 * BGM停止.
	 */
	public static void		StopBGM()
	{
		if ( m_bgm )
		{
			m_bgm.Stop();
		}
		if ( m_bgm_loop )
		{
			m_bgm_loop.Stop();
		}
	}

	/**
	 * BGM一時停止.
	 */
	public static void		PauseBGM()
	{
		if ( m_bgm )
		{
			m_bgm.Pause();
		}
		if ( m_bgm_loop )
		{
			m_bgm_loop.Pause();
		}
	}

	/**
	 * BGM再開.
	 */
	public static void		ResumeBGM()
	{
		if ( m_bgm )
		{
			m_bgm.Play();
		}
		// While the intro plays, the loop source waits out what is left of its delay; once it has
		// become the main source it is already playing again.
		if ( m_bgm_loop && m_bgm_loop != m_bgm )
		{
			// For example, with a 10 s delay and the intro at 4 s, the loop source starts 6 s
			// after resuming.
			m_bgm_loop.PlayDelayed( Mathf.Max( m_bgmLoopDelay - m_bgm.time, 0.0f ) );
		}
	}

	/**
	 * BGMがプレイ中か.
	 * @return true プレイ中.
	 */
	public static bool	IsPlayingBGM()
	{
		return m_bgm != null && m_bgm.isPlaying;
	}

	/**
	 * BGMを次に鳴らす予約をする.
	 * @param	次に鳴らすBGM.
	 */
	public static void		ReserveBGM( AudioClip _clip )
	{
		// Only Update starts it, and only while the main source is not playing; PlayBGM clears it.
		m_bgmReserve = _clip;
	}

	/**
	 * BGM予約削除.
	 */
	public static void		DeleteReserveBGM()
	{
		m_bgmReserve = null;
	}

	/**
	 * BGMをフェードアウトさせ、止める.
	 & @param	[in]	_time	フェードアウトにかける時間.
	 */
	public static void		FadeOutBGM( float _time, bool _withStop = false )
	{
		FadeBGM( _time, 0.0f );
		// Must follow FadeBGM, which clears the flag. With _time <= 0 no fade runs, so the music
		// stops here.
		m_bgmStopFadeEnd = _withStop && _time > 0.0f;
		if ( _withStop && _time <= 0.0f )
		{
			StopBGM();
		}
	}

	/**
	 * BGMをフェードインさせる.
	 & @param	[in]	_time	フェードインにかける時間.
	 */
	public static void		FadeInBGM( float _time )
	{
		FadeBGM( _time, 1.0f );
	}

	/**
	 * BGMをフェードさせる.
	 & @param	[in]	_time	フェードにかける時間.
	 & @param	[in]	_vol	フェードさせる目標値.
	 */
	public static void		FadeBGM( float _time, float _vol )
	{
		if ( m_bgm == null )
		{
			return;
		}

		// 指定時間が0の場合は指定の音量に設定する.
		if ( _time <= 0.0f )
		{
			SetVolumeBGM( _vol );
			return;
		}

		// The fade starts from the current track volume; the master volume is not changed.
		m_bgmFadeBaseVolume = m_bgmVolume;
		m_bgmFadeNextVolume = _vol;

		m_bgmFadeTime = _time;
		m_bgmFadeNowTime = 0.0f;
		m_bgmStopFadeEnd = false;
	}

	/**
	 * BGMがフェード中か.
	 */
	public static bool		IsFadeBGM()
	{
		// Becomes false once Update finishes the fade, or at once after SetVolumeBGM or PlayBGM.
		return m_bgmFadeNowTime < m_bgmFadeTime;
	}

	/**
	 * BGMのボリュームを指定.
	 * @param	[in]	_vol	ボリューム値.
	 */
	public static void		SetVolumeBGM( float _vol )
	{
		if ( m_bgm == null )
		{
			return;
		}

		// まだ動いてたら強制終了.
		m_bgmFadeNowTime = m_bgmFadeTime;

		m_bgmVolume = _vol;
		m_bgm.volume = m_bgmVolume * m_bgmMasterVolume;

		if ( m_bgm_loop != null )
		{
			m_bgm_loop.volume = m_bgmVolume * m_bgmMasterVolume;
		}

		m_bgmStopFadeEnd = false;
	}

	/**
	 * BGMのボリュームを取得.
	 * @return BGMのボリューム.
	 */
	public static float		GetVolumeBGM()
	{
		if ( m_bgm == null )
		{
			return 0.0f;
		}
		// Track volume only, without the master factor.
		return m_bgmVolume;
	}

	/**
	 * BGMの再生時間を取得.
	 * @return BGMの再生時間.
	 */
	public static float		GetTimeBGM()
	{
		if ( m_bgm == null )
		{
			return 0.0f;
		}
		return m_bgm.time;
	}

	public static void SetTimeBGM( float _time )
	{
		if ( m_bgm == null )
		{
			return;
		}
		// Seeks the main source only; the loop source keeps its own position.
		m_bgm.time = _time;
	}
	#endregion

	//--------------------------------------------
	#region SE系.
	//--------------------------------------------

	public static void SetSEEnable( bool _enable )
	{
		if ( _enable )
		{
			// Sets the NGUITools global sound volume to fully on or fully off.
			NGUITools.soundVolume = 1.0f;
		}
		else
		{
			NGUITools.soundVolume = 0.0f;
		}
	}
	
	public static void PlaySE( AudioClip _audioClip, float _volume = 1.0f, float _pitch = 1.0f )
	{
		// The effect volume is not scaled by the BGM master volume.
		NGUITools.PlaySound( _audioClip, _volume, _pitch );
	}
	
	#endregion
}
