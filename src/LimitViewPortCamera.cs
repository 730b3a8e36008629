/*
 * On Awake and again on Start, narrows the camera's viewport to a centred horizontal band when the
 * screen's height:width exceeds manualHeightMax:manualWidth.
 */
using UnityEngine;

public class LimitViewPortCamera : MonoBehaviour {
	
	public int manualWidth = 640;
	public int manualHeightMin = 960;
	public int manualHeightMax = 1136;
	
	// Use this for initialization
	void Awake () {
		AdjustSize();
	}

	// Use this for initialization
	void Start () {
		AdjustSize();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void AdjustSize() {
		// いくつかのパラメータが不正の場合は設定しない.
		if(manualWidth <= 0 || manualHeightMin <= 0 || manualHeightMax <= 0)
		{
			return;
		}
		Camera camera = GetComponent<Camera>();
		
		// カメラが存在しない場合は実行しない.
		if(camera == null)
		{
			return;
		}
		
		// 想定の縦横比を求める.
		float manualAspectRatioMax = (float)manualHeightMax / (float)manualWidth;
		
		// 実際の縦横比を求める.
		int actualWidth = Screen.width;
		int actualHeight = Screen.height;
		// Example: 640x1136 gives a limit of 1.775. A 1080x2400 screen is 2.222, so the band
		// height is 0.799 and y is 0.1006. Screens at or below the limit leave camera.rect
		// untouched.
		float actualAspectRatio = (float)actualHeight / (float)actualWidth;
		
		// 実数が想定値より上回る場合はレンダリングする範囲を狭める.
		if(actualAspectRatio > manualAspectRatioMax)
		{
			// カメラの縦部分の表示率を求める.
			float viewHeightRate = manualAspectRatioMax / actualAspectRatio;
			// カメラに反映させるビューポートを求める.
			camera.rect = new Rect(0.0f, ((1.0f - viewHeightRate) / 2.0f), 1.0f, viewHeightRate);
		}
	}
}
