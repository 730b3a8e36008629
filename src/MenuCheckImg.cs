/*
 * Each frame, sizes the attached GUITexture's pixel inset to the whole screen centred on the
 * origin, or, when FitIPHONE5 is set, narrows it to iPhone 5 proportions.
 */
using UnityEngine;

public class MenuCheckImg : MonoBehaviour
{
	[SerializeField]
	private bool FitIPHONE5 = false;

	void Update()
	{
		GUITexture texture = GetComponent<GUITexture>();
		Rect rect = new Rect(
			-Screen.width * 0.5f,
			-Screen.height * 0.5f,
			Screen.width,
			Screen.height);

		if (FitIPHONE5)
		{
			// iPhone5の横幅の比 ( 320 / 568)
			float WIDTH_RATIO_IPHONE5 = 0.5633803f;
			// 画面の縦横の比率
			float nowWidthRatio = (float)Screen.width / (float)Screen.height;

			// Only screens wider than the ratio are narrowed. For example, a 1024x768 screen has a
			// ratio of 1.33, so the width becomes 768 × 0.5633803 ≈ 432.7 and x becomes about
			// -216.4.
			if (nowWidthRatio > WIDTH_RATIO_IPHONE5)
			{
				float fitWidth = Screen.height * WIDTH_RATIO_IPHONE5;
				rect = new Rect(-fitWidth * 0.5f, rect.y, fitWidth, rect.height);
			}
		}

		texture.pixelInset = rect;
	}
}//class MenuCheckImg
