/*
 * Plays the title music on start. A touch callback runs a coroutine that turns off UI control,
 * waits a second, fades the music out over a second while the screen fade-out plays, then turns UI
 * control back on and asks for the scene to end.
 */
using UnityEngine;
using System.Collections;

public class TitleScript : MonoBehaviour
{
	//---------------------------------------
	// 内部変数
	//---------------------------------------

	// BGM.
	[SerializeField]
	private AudioClip m_BGM = null;

	//=========================================
	// メンバ関数
	//=========================================

	//---------------------------------------
	// ゲーム開始前の初期化を行います.
	//---------------------------------------
	void Start () {
		// BGMを再生.
		SoundManager.PlayBGM(m_BGM);
	}

	//---------------------------------------
	// タッチ時に呼び出されるコールバック.
	//---------------------------------------
	private void OnTouchButtonClick()
	{
		// A coroutine lets the waits below span several frames.
		StartCoroutine(TouchStart());
	}
	
	//---------------------------------------
	// タッチ時に呼び出されるコールバック.
	// ★コルーチンで処理を直前に行う必要がある場合.
	//---------------------------------------
	private IEnumerator TouchStart()
	{
		// フェードが終わるまで入力を無効にしている.
		GameManager.DisableUIControl();
		
		// フェードをリセットする.
		MenuFade.ResetFadeOut();
		// The music fade starts only after this one-second wait.
		yield return new WaitForSeconds(1.0f);
		
		// BGMをフェードアウトする.
		SoundManager.FadeOutBGM(1.0f);
		
		
		// 待機中に画面を暗くする.
		MenuFade.PlayFadeOut(false);
		while (!MenuFade.IsFadeOut())
		{
			// Checks once per frame until the fade-out reports done.
			yield return null;
		}
		
		// UI入力を有効に戻す.
		GameManager.EnableUIControl();

		// シーンの終了を申請.
		SceneManager.RequestEndScene(gameObject);
	}
}
