/*
 * Gives static helpers that read touch and mouse input through one shared component. Update must
 * run each frame; it copies up to eight touches into smoothed position arrays and tracks the mouse
 * position and press start. It also counts left clicks that fall within mouseClickRangeTime of
 * each other. The static getters prefer the touch data from the last Update and fall back to the
 * mouse, mapping the left button to one finger and the right or middle button or the wheel to two.
 * Getters that need the shared instance return zero values when none exists.
 */
using System;
using UnityEngine;

/// タッチ入力
public class InputTouch : MonoBehaviour
{
	public	float	mouseClickRangeTime	= 0.2f;	// マウスダブルクリック検出幅
	public	float	touchInterpRate		= 0.6f;	// 慣性率 値が大きいほど移動後の停止が遅い
	public	float	mouseRate			= 0.3f;	// マウス移動倍率
	public	float	mouseScrollRate		= 100f;	// マウスホイール倍率

	private	int		mouseClickCount		= 0;	// マウスクリック回数
	private	float	mouseClickTime		= 0.0f;	// マウスクリック時間
	private	bool	mousePrevClick		= false;// マウス１つ前のクリック状態
	private	Vector2	nowMousePos			= Vector3.zero;
	private	Vector2	prevMousePos		= Vector3.zero;
	private	Vector2	bgnMousePos			= Vector3.zero;
	private	Vector2[] touchPos;
	private	Vector2[] prevTouchPos;
	private	Vector2[] bgnTouchPos;
	private	int		prevTouchCount		= 0;
	private	bool	is_flick_enable		= false;

	/// <summary>
	/// Set by the first Start and cleared in OnDestroy only by that same instance; the static
	/// getters read state through it.
	/// </summary>
	private static	InputTouch m_this = null;

	// -------------------------------------
	/// スタート
	public	void	Start()
	{
		// タッチ関係初期化
		touchPos	= new Vector2[8];
		// Eight slots, matching the cap on touches in Update.
		prevTouchPos= new Vector2[8];
		bgnTouchPos	= new Vector2[8];
		prevTouchCount	= 0;

		nowMousePos		= Input.mousePosition;
		prevMousePos		= Input.mousePosition;
		bgnMousePos		= Input.mousePosition;

		mousePrevClick		= false;
		is_flick_enable		= false;

		// 入力システム用想定 初期化
		if( m_this == null){
			m_this = this;
		}
	}

	void OnDestroy()
	{
		if( m_this == this )
		{
			m_this = null;
		}
	}

	/// <summary>
	/// マルチタッチの有効化の設定
	/// </summary>
	public static void SetMultiTouchEnable(bool _enable) { Input.multiTouchEnabled = _enable; }
	/// <summary>
	/// タッチしている指の生の情報
	/// </summary>
	public static Touch GetTouchRaw(int _index) { return Input.GetTouch(_index); }

	/// <summary>
	/// タッチしている指の情報
	/// </summary>
	public static L5Touch GetTouch(int _index)
	{
		// Filled field by field with no constructor, copying each value from the raw touch.
		L5Touch result;

		Touch touch	= GetTouchRaw(_index);
		result.deltaPosition	= touch.deltaPosition;
		result.deltaTime		= touch.deltaTime;
		result.fingerId			= touch.fingerId;
		result.phase			= touch.phase;
		result.position			= touch.position;
		result.tapCount			= touch.tapCount;

		return result;
	}

	/// <summary>
	/// タッチしている指の（シミュレートも含めた）生の情報
	/// </summary>
	public static int touchCountRaw { get { return Input.touchCount; } }
	/// <summary>
	/// タッチしている指の（シミュレートも含めた）情報
	/// </summary>
	public static int touchCount { get { return Input.touchCount; } }


	// ----------------------------------
	/// アップデート
	public void Update()
	{
		prevMousePos	= nowMousePos;
		nowMousePos	= Input.mousePosition;
		int count		= touchCount;
		if(count > 0)
		{
			// Touches past the eighth are ignored, since the arrays hold eight.
			if(count > 8){ count = 8; }
			for(int i=0; i<count; ++i)
			{
				L5Touch t	= GetTouch(i);
				if(i < prevTouchCount)
				{
					prevTouchPos[i]	= touchPos[i];
					// A finger seen last frame eases toward its new position: with rate 0.6, old x
					// 100 and new x 200, the stored x becomes 100*0.6 + 200*0.4 = 140.
					touchPos[i]	= touchPos[i] * touchInterpRate + t.position * (1f-touchInterpRate);
				}else{
					// A new index starts unsmoothed, with begin and previous positions equal, and
					// it re-arms flick detection.
					touchPos[i]	= t.position;
					prevTouchPos[i]	= t.position;
					bgnTouchPos[i]	= t.position;
					is_flick_enable	= true;
				}
			}
		}else
		{
			// The mouse is only watched for presses when no finger is down; a press edge on any
			// button records the begin position and re-arms the flick.
			bool now_click	= Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2);
			if(!mousePrevClick && now_click)
			{
				prevMousePos	= nowMousePos;
				bgnMousePos	= nowMousePos;
				is_flick_enable	= true;
			}
			mousePrevClick = now_click;
		}
		// Holds the clamped count; the getters treat it as how many touch slots are valid.
		prevTouchCount = count;

		// Each left press within mouseClickRangeTime of the previous one adds to the count; once
		// that gap passes with no press, the count resets to 0.
		if(Input.GetMouseButtonDown(0))
		{
			++mouseClickCount;
			mouseClickTime		= 0f;
		}else if(mouseClickCount > 0)
		{
			mouseClickTime		+= Time.deltaTime;
			if(mouseClickTime >= mouseClickRangeTime)
			{
				mouseClickCount	= 0;
				mouseClickTime	= 0f;
			}
		}
	}

	/// -------- 各種情報を取得 --------
	/// <summary>
	/// タッチしているかどうか
	/// </summary>
	/// <returns>タッチしている指の数。 0 ならばタッチしていない。</returns>
	public static int GetTouchCount()
	{
		// Falls back to Input.touchCount when no instance exists.
		int count = m_this ? m_this.prevTouchCount : touchCount;
		if(count <= 0)
		{
			if(Input.GetMouseButton(0)){ count = 1; }
			else if( Input.GetMouseButton(1)
					|| Input.GetMouseButton(2)
					|| GetMouseWheel() != 0f
			){ count=2; }
		}
		return count;
	}
	/// <summary>
	/// 指の位置を取得
	/// </summary>
	public static Vector2	GetTouchPos(int _index=0)
	{
		Vector2 pos = Vector2.zero;
		// Indexes below the touch count read the smoothed touch; otherwise the raw mouse position
		// is returned if the mouse mapping covers the index, so index 1 works with the right
		// button held.
		if(m_this && _index < m_this.prevTouchCount)
		{
			pos			= m_this.touchPos[_index];
		}else if(_index	< GetTouchCount())
		{
			pos.x		= Input.mousePosition.x;
			pos.y		= Input.mousePosition.y;
		}
		return pos;
	}

	/// <summary>
	/// 直前のタッチポジションから今のタッチポジションへの差分座標を取得
	/// </summary>
	public static Vector2	GetTouchDeltaPos(int _index=0)
	{
		if( m_this == null ){ return Vector2.zero;}
		Vector2 pos	= Vector2.zero;
		if(_index < m_this.prevTouchCount)
		{
			// This is the change in the smoothed position, so it lags the finger by
			// touchInterpRate rather than following it fully.
			pos		= m_this.touchPos[_index] - m_this.prevTouchPos[_index];
		}else if( _index < GetTouchCount() )
		{
			pos.x	= m_this.nowMousePos.x - m_this.prevMousePos.x;
			pos.y	= m_this.nowMousePos.y - m_this.prevMousePos.y;
			// Mouse motion is scaled by mouseRate: a 10 pixel move gives 3 at the default 0.3.
			pos		*= m_this.mouseRate;
		}
		return pos;
	}

	/// <summary>
	/// タッチを始めた瞬間の位置を取得
	/// </summary>
	public static Vector2	GetTouchBeginPos(int _index=0)
	{
		if( m_this == null ){ return Vector2.zero;}
		Vector2 pos = Vector2.zero;
		if(_index < m_this.prevTouchCount)
		{
			pos		= m_this.bgnTouchPos[_index];
		}else if( _index < GetTouchCount() )
		{
			pos		= m_this.bgnMousePos;
		}
		return pos;
	}

	/// <summary>
	/// 指をできるだけ速くはじかれた方向を取得
	/// 一回呼び出されたら、そのタッチが終わるまでは一回も呼び出しても値は出ない。
	/// </summary>
	/// <param name="_index">タッチID</param>
	/// <param name="_threshold">検出最小距離</param>
	/// <returns>弾かれた方向</returns>
	public static Vector2 GetFlick(int _index=0, float _threshold=20)
	{
		if( m_this == null ||  m_this.is_flick_enable == false ){ return Vector2.zero;}
		Vector2 d = ( GetTouchPos(_index) - GetTouchBeginPos(_index) );
		float    xa = Math.Abs(d.x);
		float    ya = Math.Abs(d.y);
		// Below the threshold on both axes nothing is returned and the flick stays armed; for
		// example, d = (25, -30) with threshold 20 passes, and since ya is larger the result is
		// -Vector2.up.
		if(xa < _threshold && ya < _threshold){ return Vector2.zero;}
		// Disarms until a new touch index or mouse press re-arms it in Update.
		m_this.is_flick_enable = false;
		if(xa > ya)
		{
			return d.x<0.0f ? -Vector2.right : Vector2.right;
		}else
		{
			return d.y<0.0f ? -Vector2.up : Vector2.up;
		}
	}

	/// <summary>
	/// タッチした指が遠ざかっているか近づいているかを取得(ピンイン・ピンアウト）
	/// </summary>
	public static float GetPinchInOut()
	{
		if( m_this == null ){ return 0; }
		float rate = 0;
		if(m_this.prevTouchCount >= 2)
		{
			Vector2 dp = m_this.touchPos[0] - m_this.prevTouchPos[0];
			Vector2 dn = m_this.touchPos[1] - m_this.prevTouchPos[1];
			float c = dp.x * dn.x + dp.y * dn.y;
			// A negative dot product means the two fingers moved in opposite directions this
			// frame; otherwise the rate stays 0.
			if(c < 0.0f)
			{
				// 異方向
				Vector2 d;
				d.x		= dn.x - dp.x;
				d.y		= dn.y - dp.y;
				rate = d.x * d.x + d.y * d.y;
				rate = Mathf.Sqrt(rate);
				// Half the length of the relative motion: dp (-5,0) and dn (5,0) give |(10,0)| / 2
				// = 5.
				rate *= 0.5f;

				Vector2 d2 = m_this.touchPos[1] - m_this.touchPos[0];
				// If the first finger moved toward the second, the fingers are closing and the
				// rate becomes negative: with fingers at (0,0) and (100,0) and dp (5,0), the sign
				// flips.
				if(d2.x * dp.x + d2.y * dp.y > 0.0f)
				{
					rate = -rate;
				}
			}
		}else{
			// Without two fingers the scaled wheel is used: a wheel value of 0.1 at rate 100 gives
			// 10.
			rate	= GetMouseWheel() * m_this.mouseScrollRate;
		}
		return rate;
	}

	/// <summary>
	/// ピンイン・ピンアウトしている指の中央の位置を取得
	/// </summary>
	public static Vector2 GetPinchCenterPos()
	{
		if( m_this == null ){ return Vector2.zero; }
		Vector2 pos	= Vector2.zero;
		if(m_this.prevTouchCount >= 2)
		{
			pos			= Vector2.Lerp( m_this.touchPos[0], m_this.touchPos[1], 0.5f );
		}else if( GetMouseWheel() != 0f )
		{
			pos			= m_this.nowMousePos;
		}else if( Input.GetMouseButton(2) )
		{
			// A middle-button drag uses the midpoint of this frame's and the last frame's mouse
			// positions.
			pos			= Vector2.Lerp( m_this.prevMousePos, m_this.nowMousePos, 0.5f );
		}
		return pos;
	}

	/// <summary>
	/// ２本の指のタッチポジションの移動量を取得
	/// </summary>
	public static Vector2	GetTwoTouchDeltaPos()
	{
		if( m_this == null ){ return Vector2.zero; }
		Vector2 d = Vector2.zero;
		// Like the pinch, this uses the count the last Update saw, so both positions are filled.
		if( m_this.prevTouchCount >= 2 )
		{
			// ２本の指で
			Vector2 sp = m_this.touchPos[0] - m_this.prevTouchPos[0];
			Vector2 sn = m_this.touchPos[1] - m_this.prevTouchPos[1];
			float c = sp.x * sn.x + sp.y * sn.y;
			// Only same-direction motion counts as a two-finger drag, and the average of both
			// deltas is returned.
			if(c > 0.0f)
			{
				// 同方向
				d	= sp * 0.5f + sn * 0.5f;
			}
		}
		else if( Input.GetMouseButton(1) )
		{
			d.x = m_this.nowMousePos.x - m_this.prevMousePos.x;
			d.y = m_this.nowMousePos.y - m_this.prevMousePos.y;
			// A right-button drag gives the mouse delta scaled by mouseRate.
			d *= m_this.mouseRate;
		}
		return d;
	}

	/// <summary>
	/// 連続してタッチされた回数
	/// </summary>
	public static int	GetTapCount(int _index = 0)
	{
		int tap = 0;
		// Reads Input.touchCount directly rather than the count seen in Update; mouse clicks count
		// only while the left button is held.
		if(_index < touchCount)
		{
			tap			= GetTouch(_index).tapCount;
		}else if( Input.GetMouseButton(0) )
		{
			tap			= m_this ? m_this.mouseClickCount : 0;
		}
		return tap;
	}

	/// <summary>
	/// マウスホイールの動き量を取得
	/// </summary>
	public static float	GetMouseWheel () { return Input.GetAxis("Mouse ScrollWheel"); }

} // end of class InputTouch
