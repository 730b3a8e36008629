/*
 * Checks how the camera and UI scripts fit the 640 by 1136 design aspect to screens of other
 * shapes, along with the capture, spline, window and button-shadow helpers. Tests set Screen where
 * size matters, run a frame with Host.Step and compare the resulting camera rects, projection,
 * insets, textures and scales; Near allows a summed error of 0.01. Scene builds the game root with
 * a scene UI, its renderer and UI camera, plus a main camera whose AspectCamera renders into the
 * renderer's texture, with the private links set through Host.SetField.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Screen fit, capture, spline, window and shadow.
public class ScreenFitTests
{
	/// <summary>
	/// Tagged MainCamera so lookups of the main camera find it; the depth is a parameter so the UI
	/// camera's depth can be checked against it.
	/// </summary>
	static Camera MainCamera(float _depth = 0f)
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.depth = _depth;
		return cam;
	}

	static GameObject Child(string _name, GameObject _parent)
	{
		GameObject go = new GameObject(_name);
		go.transform.parent = _parent.transform;
		return go;
	}

	static void Near(Vector3 _e, Vector3 _a) { Assert.True(Math.Abs(_e.x - _a.x) + Math.Abs(_e.y - _a.y) + Math.Abs(_e.z - _a.z) < 1e-2f, $"({_e.x}, {_e.y}, {_e.z}) != ({_a.x}, {_a.y}, {_a.z})"); }

	/// <summary>
	/// Compares a rect's position and size as two pairs.
	/// </summary>
	static void Near(float _x, float _y, float _w, float _h, Rect _r)
	{
		Near(new Vector3(_x, _y, 0), new Vector3(_r.x, _r.y, 0));
		Near(new Vector3(_w, _h, 0), new Vector3(_r.width, _r.height, 0));
	}

	/// <summary>
	/// A sprite at the given local position whose local scale is its size, the measure the window
	/// test uses for content.
	/// </summary>
	static void Widget(GameObject _parent, Vector3 _pos, Vector3 _size)
	{
		GameObject go = Child("Widget", _parent);
		go.transform.localPosition = _pos;
		go.transform.localScale = _size;
		go.AddComponent<UISprite>();
	}

	// The game root with the scene UI and its renderer, and a main camera whose AspectCamera draws into the texture.
	static AspectCamera Scene(int _height, out SceneRenderer _renderer, out Camera _ui_cam)
	{
		Screen.width = 1080;
		Screen.height = _height;
		GameObject root = new GameObject("GameRoot");
		root.AddComponent<SceneManager>();
		GameObject ui = Child("SceneUI", root);
		SceneUIScript script = ui.AddComponent<SceneUIScript>();
		GameObject tex = Child("SceneRenderer", ui);
		tex.AddComponent<UITexture>();
		_renderer = tex.AddComponent<SceneRenderer>();
		_ui_cam = Child("UICamera", ui).AddComponent<Camera>();
		Host.SetField(script, "m_SceneRenderer", _renderer);
		Host.SetField(script, "m_Camera", _ui_cam);
		AspectCamera aspect = MainCamera(2f).gameObject.AddComponent<AspectCamera>();
		aspect.m_useRenderTexture = true;
		return aspect;
	}

	/// <summary>
	/// For 1080 by 2400, the design aspect needs 1080 * 1136 / 640 = 1917 rows, 0.7988 of the
	/// height, leaving 0.1006 above and below. For 1536 by 2048, it needs 2048 * 640 / 1136 = 1154
	/// columns, 0.7512 of the width, with 0.1244 each side.
	/// </summary>
	[Theory]
	[InlineData(1080, 2400, false, 0f, 0.1006f, 1f, 0.7988f)]	// narrower: letterbox
	[InlineData(1536, 2048, true, 0.1244f, 0f, 0.7512f, 1f)]	// wider: pillarbox
	public void AspectCamera_BoxesTheDesignAspectAndSetsTheProjection(int _w, int _h, bool _ortho, float _x, float _y, float _rw, float _rh)
	{
		Host.Reset();
		Screen.width = _w;
		Screen.height = _h;
		Camera cam = MainCamera();
		cam.isOrthoGraphic = _ortho;
		cam.gameObject.AddComponent<AspectCamera>().EnableUpdareProjectionMatrix = true;
		Host.Step(0.1f);
		Near(_x, _y, _rw, _rh, cam.rect);
		Matrix4x4 p = cam.projectionMatrix;
		// A projection's m11 / m00 is its width-to-height aspect, held here at 640/1136 whatever
		// the screen.
		Assert.Equal(640f / 1136f, p.m11 / p.m00, 3);
	}

	[Fact]
	public void AspectCamera_DrawsIntoTheSceneTextureOnATallScreen()
	{
		Host.Reset();
		SceneRenderer renderer;
		Camera ui_cam;
		Camera cam = Scene(2400, out renderer, out ui_cam).camera;
		Host.Step(0.1f);
		RenderTexture tex = renderer.GetRenderTexture();
		Assert.Same(tex, cam.targetTexture);
		Assert.Same(tex, renderer.GetComponent<UITexture>().mainTexture);
		Assert.True(renderer.gameObject.activeSelf);
		// The UI camera goes 0.1 above the main camera's depth of 2.
		Assert.Equal(2.1f, ui_cam.depth, 3);
		Rect rect = cam.rect;
		// A point straight ahead maps to the middle of the full 1080 by 2400 screen, and the call
		// leaves the main camera's rect as it was.
		Near(new Vector3(540, 1200, 10), AspectCamera.WorldToScreenPoint(new Vector3(0, 0, 10)));
		Assert.Equal(rect, cam.rect);
	}

	[Fact]
	public void SceneRenderer_GoesOnAScreenUpTo1024High()
	{
		Host.Reset();
		SceneRenderer renderer;
		Camera ui_cam;
		AspectCamera aspect = Scene(1024, out renderer, out ui_cam);
		Host.Step(0.1f);
		// On a screen 1024 high the renderer object is destroyed and the main camera draws to the
		// screen.
		Assert.True(renderer == null);
		Assert.Null(aspect.camera.targetTexture);
		Assert.False(aspect.ActiveSceneRenderer);
	}

	[Theory]
	[InlineData(1080, 2400, 0.1006f, 0.7988f)]
	[InlineData(640, 960, 0f, 1f)]
	public void LimitViewPortCamera_NarrowsTheViewportOnTallerScreens(int _w, int _h, float _y, float _rh)
	{
		Host.Reset();
		Screen.width = _w;
		Screen.height = _h;
		Camera cam = MainCamera();
		cam.gameObject.AddComponent<LimitViewPortCamera>();
		Host.Step(0.1f);
		// 640 by 960 is not taller than the design, so the viewport stays full; 1080 by 2400 gets
		// the same band as the letterbox case.
		Near(0, _y, 1, _rh, cam.rect);
	}

	[Theory]
	[InlineData(false, -768f, 1536f)]
	[InlineData(true, -576.901f, 1153.803f)]
	public void MenuCheckImg_FillsTheScreenOrCentresA320x568Image(bool _fit, float _x, float _w)
	{
		Host.Reset();
		Screen.width = 1536;
		Screen.height = 2048;
		GameObject go = new GameObject("CheckImg");
		GUITexture tex = go.AddComponent<GUITexture>();
		Host.SetField(go.AddComponent<MenuCheckImg>(), "FitIPHONE5", _fit);
		Host.Step(0.1f);
		// Fitted, the image keeps 320/568 of the 2048 height, 1153.8 wide and centred at -576.9;
		// unfitted, it covers the whole 1536 width.
		Near(_x, -1024, _w, 2048, tex.pixelInset);
	}

	[Fact]
	public void SceneCapture_ReadsTheScreenAtTheEndOfTheFrame()
	{
		Host.Reset();
		new GameObject("SceneCapture").AddComponent<SceneCapture>();
		// The capture stays pending until the frame ends; after one step it is done, and its
		// texture is 640 by 1136.
		SceneCapture.RunCapture();
		Assert.True(SceneCapture.IsCapturing);
		Host.Step(0.1f);
		Assert.False(SceneCapture.IsCapturing);
		Assert.Equal(640, SceneCapture.CapturedTexture.width);
		Assert.Equal(1136, SceneCapture.CapturedTexture.height);
	}

	[Fact]
	public void CameraCapture_CopiesCaptureFrameFramesThenStops()
	{
		Host.Reset();
		Camera cam = MainCamera();
		cam.gameObject.AddComponent<CameraCapture>();
		Host.Step(0.1f);	// started (Start sets it back to one frame)
		CameraCapture cap = CameraCapture.Begin(cam);
		// Capturing lasts three steps: still on after two, switched off with a texture after the
		// third.
		cap.CaptureFrame = 3;
		Assert.False(cap.IsCaptured);
		Host.Step(0.1f);
		Host.Step(0.1f);
		Assert.True(cap.enabled);
		Host.Step(0.1f);
		Assert.False(cap.enabled);
		Assert.True(cap.IsCaptured);
		Assert.Equal(640, cap.CaptureTexture.width);
	}

	[Fact]
	public void DbgScreenCapture_SavesAPngBesideTheDataFolderOnSpace()
	{
		Host.Reset();
		string dir = Directory.CreateTempSubdirectory("screenfit").FullName;
		try
		{
			string capture = Directory.CreateDirectory(Path.Combine(dir, "capture")).FullName;
			// Shots go to the capture folder beside the one dataPath names, and only on a Space
			// press: none on a plain frame, then one file named by ten digits.
			Application.dataPath = Directory.CreateDirectory(Path.Combine(dir, "xyz")).FullName;
			new GameObject("Capture").AddComponent<Dbg_ScreenCapture>();
			Host.Step(0.1f);
			Assert.Empty(Directory.GetFiles(capture));
			Input.SetKeyDown(KeyCode.Space);
			Host.Step(0.1f);
			string file = Assert.Single(Directory.GetFiles(capture));
			Assert.Matches(@"^\d{10}\.png$", Path.GetFileName(file));
		}
		finally { Directory.Delete(dir, true); }
	}

	[Fact]
	public void Spline_RunsFromTheFirstPointToTheLastEvenly()
	{
		Host.Reset();
		Vector3[] p3 = { new Vector3(0, 0, 0), new Vector3(3, 1, 0), new Vector3(6, 0, 2), new Vector3(9, 4, 0) };
		Vector2[] p2 = Array.ConvertAll(p3, v => (Vector2)v);
		// Seven samples over four points put every second sample on an input point, from the first
		// to the last, alike in 3D and 2D.
		Vector3[] s3 = Spline.Interpolate(p3, 7);
		Vector2[] s2 = Spline.Interpolate(p2, 7);
		for (int i = 0; i < 4; ++i)
		{
			Near(p3[i], s3[2 * i]);
			Near(p2[i], s2[2 * i]);
		}
	}

	[Theory]
	[InlineData(UIWidget.Pivot.TopLeft, 8f, 50f, 10f, -5f)]
	[InlineData(UIWidget.Pivot.Center, 8f, 50f, 0f, 0f)]
	[InlineData(UIWidget.Pivot.BottomRight, 40f, 80f, -10f, 5f)]	// borders 40 + 40 keep it 80 high
	public void MenuCommonWindow_FitsItsContentPlusBlankFromThePivot(UIWidget.Pivot _pivot, float _border, float _h, float _x, float _y)
	{
		Host.Reset();
		GameObject go = new GameObject("Window");
		MenuCommonWindow win = go.AddComponent<MenuCommonWindow>();
		UISprite sprite = Child("Sprite", go).AddComponent<UISprite>();
		sprite.pivot = _pivot;
		sprite.border = new Vector4(_border, _border, _border, _border);
		GameObject content = Child("Content", go);
		// The content spans x -50 to 70 and y -20 to 20, 120 by 40. A blank of 10 each side and 5
		// above and below makes 140 by 50, and borders of 40 raise the height to 80.
		Widget(content, Vector3.zero, new Vector3(100, 40, 1));
		Widget(content, new Vector3(60, 0, 0), new Vector3(20, 20, 1));
		Host.SetField(win, "m_Window", sprite);
		Host.SetField(win, "m_ContentRoot", content.transform);
		Host.SetField(win, "m_Blank", new Vector4(10, 5, 10, 5));
		Host.SetField(win, "m_AutoResize", true);
		Host.Step(0.1f);
		Near(new Vector3(140, _h, 1), sprite.transform.localScale);
		// The content is offset by the blank from the pivot's corner: (10, -5) for top left, (-10,
		// 5) for bottom right, none for centre.
		Near(new Vector3(_x, _y, -1), content.transform.localPosition);
	}

	[Fact]
	public void MenuCommonButtonShadow_FollowsItsSpriteAtHalfAlpha()
	{
		Host.Reset();
		GameObject button = new GameObject("Button");
		UISprite sprite = Child("Sprite", button).AddComponent<UISprite>();
		sprite.transform.localScale = new Vector3(50, 20, 1);
		sprite.alpha = 0.8f;
		UISprite shadow = Child("Shadow", button).AddComponent<UISprite>();
		// The shadow copies the sprite's scale at half its alpha, 0.8 giving 0.4, and is disabled
		// once the sprite's object goes inactive.
		shadow.gameObject.AddComponent<MenuCommonButtonShadow>().ParentSprite = sprite;
		Host.Step(0.1f);
		Near(new Vector3(50, 20, 1), shadow.transform.localScale);
		Assert.Equal(0.4f, shadow.alpha, 3);
		Assert.True(shadow.enabled);
		sprite.gameObject.SetActive(false);
		Host.Step(0.1f);
		Assert.False(shadow.enabled);
	}
}
