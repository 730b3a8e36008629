/*
 * Shows a frame-rate and memory readout in a child UILabel. Awake makes the first instance the
 * shared one, and later instances disable themselves. The first instance also hides its own
 * GameObject, so Update runs only after something activates it. Each frame, Update counts frames
 * and recomputes the rate once updateInterval seconds of real time have passed.
 */
using UnityEngine;
using System;

/// フレームレートを表示
public class FpsCounter : MonoBehaviour
{
	public float updateInterval = 0.5f;	// 更新間隔

	private bool m_Initialized=false;	// 初期化したかどうか

	private UILabel m_FpsLabel;

	private float oldTime;
	private int frame;
	private float frameRate;

	///	FPSカウンターのインスタンス
	private static FpsCounter s_Instance = null; 
	public static FpsCounter Instance{ get { return s_Instance; } }
	private bool Initialized { get { return m_Initialized; } }

	// --------------------------------------------
	/// アウェイク
	void Awake()
	{
		if( Instance != null ){
			enabled = false;
		}
		else
		{
			s_Instance		= this;
			m_Initialized	= true;
			
			// The label must exist under this object, since Update writes to it every frame.
			m_FpsLabel	= GetComponentInChildren<UILabel>();

			// パネルがあったら不透明にしとく
			UIPanel panel = gameObject.GetComponent<UIPanel>();
			if( panel != null)
			{
				panel.alpha = 1.0f;
			}

			gameObject.SetActive(false);
		}
	}

	// --------------------------------------------
	/// スタート
	void Start()
	{
		oldTime	= Time.realtimeSinceStartup;
	}


	// --------------------------------------------
	/// アップデート
	void Update () {

		++frame;
		float timeSpan	= Time.realtimeSinceStartup - oldTime;
		if(timeSpan >= updateInterval)
		{
			// For example, 30 frames over 0.5 s of real time gives 60.00.
			frameRate	= frame / timeSpan;
			oldTime		= Time.realtimeSinceStartup;
			frame		= 0;
		}

		float mem	= Profiler.usedHeapSize;
		// When the profiler reports zero or less, the managed GC total is used instead; both
		// values are bytes and are divided down to megabytes next.
		if(mem <= 0.0f)
		{
			mem = (float)System.GC.GetTotalMemory(false);
		}
		mem	/= (1024.0f*1024.0f);
		m_FpsLabel.text		= "FPS:" + frameRate.ToString("00.00") + 
								  "  MEM:" + mem.ToString("00.00") + "/" + SystemInfo.systemMemorySize + "MB";
	}
}
