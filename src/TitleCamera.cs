/*
 * Turns the title camera around its local Y axis each frame after updates. Normal spins a full
 * turn every m_Time seconds. Front swings back and forth along a sine curve within m_FrontAngle
 * degrees centred on zero, one cycle per m_Time.
 */
using UnityEngine;

//---------------------------------------
// タイトルカメラ
//---------------------------------------
public class TitleCamera : MonoBehaviour {
	//=========================================
	// 列挙型
	//=========================================
	[System.Serializable]
	public enum Type {
		Normal,	// 通常動作.
		Front,	// 正面固定.
	}

	//=========================================
	// 内部変数
	//=========================================
	[SerializeField]
	private Type m_Type = Type.Normal;
	private float m_now_time = 0;
	[SerializeField]
	private float m_Time = 60;
	[SerializeField]
	private float m_FrontAngle = 60;

	//=========================================
	// メンバ関数
	//=========================================

	//---------------------------------------
	// ゲーム開始前の初期化を行います.
	//---------------------------------------
	void Awake() {
		// Starting at 90% of the period puts the swing partway in: with an angle of 60, sin(1.8π)
		// ≈ -0.59 gives p ≈ 0.21 and about -17.6°.
		m_now_time = m_Time * 0.9f;
	}

	//---------------------------------------
	// 毎フレーム後に処理を実行します.
	//---------------------------------------
	void LateUpdate() {
		if (m_Type == Type.Normal) {
			// カメラ回転を行う.
			Quaternion rot = transform.localRotation;
			// Turns 360/m_Time degrees per second, for example 6°/s with the default of 60.
			rot = Quaternion.Euler(0,360.0f / m_Time * Time.deltaTime, 0) * rot;
			transform.localRotation = rot;
		}
		else if (m_Type == Type.Front) {
			UpdateRotation();
		}
	}

	//-----------------------------------------
	// 回転を更新します.
	//-----------------------------------------
	private void UpdateRotation() {
		m_now_time += Time.deltaTime;
		if (m_now_time >= m_Time) {
			// Wrapping keeps the time in [0, m_Time), so the sine phase repeats without a jump.
			m_now_time -= m_Time;
		}

		float time_rate = m_now_time / m_Time;
		// Maps the sine to p in 0..1.
		float p = (Mathf.Sin(time_rate * Mathf.PI * 2.0f) + 1.0f) * 0.5f;

		// The angle runs from -half to +half of m_FrontAngle: -30° to 30° for 60.
		transform.localRotation = Quaternion.Euler(0, p * m_FrontAngle - m_FrontAngle * 0.5f, 0);
	}
}
