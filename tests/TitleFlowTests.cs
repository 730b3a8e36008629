/*
 * Runs the title scene on a built game root and checks the touch-to-exit flow, the title camera's
 * motion, the UI lock and SoundManager's BGM and SE rules. Root adds the managers, the scene UI, a
 * black MenuFade and a UICamera, and sets the static BGM master volume to 1. Title builds LS_TITLE
 * inactive, fills its fields and then activates it. Time moves in steps of DT, an eighth of a
 * second, so step counts convert straight to seconds.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The title scene, its camera, the UI lock and the BGM/SE rules.</summary>
public class TitleFlowTests
{
	const float DT = 0.125f;

	static void Steps(int n) { for (int i = 0; i < n; ++i) Host.Step(DT); }

	/// <summary>
	/// At 100 samples a second, the length in seconds is exact.
	/// </summary>
	static AudioClip Clip(string name, int seconds) { return AudioClip.Create(name, 100 * seconds, 1, 100, false, false); }

	/// <summary>The game's root as the program builds it: managers, scene UI, sound, fade and a UI camera.</summary>
	static GameObject Root()
	{
		GameObject root = new GameObject("GameRoot");
		root.AddComponent<GameManager>();
		root.AddComponent<SceneManager>();
		root.AddComponent<SoundManager>();
		root.AddComponent<UICamera>();
		GameObject ui = new GameObject("SceneUI");
		ui.transform.parent = root.transform;
		ui.AddComponent<SceneUIScript>();
		GameObject fade = new GameObject("Fade");
		fade.transform.parent = root.transform;
		fade.AddComponent<UISprite>().color = Color.black;
		fade.AddComponent<MenuFade>();
		SoundManager.MasterVolumeBGM = 1.0f;
		return root;
	}

	/// <summary>LS_TITLE with its script (a BGM) and a title camera of the given type.</summary>
	static GameObject Title(TitleCamera.Type type)
	{
		GameObject title = new GameObject("LS_TITLE");
		// Kept inactive while fields are set, so the scripts' Awake and OnEnable, which Unity runs
		// on activation, already see the BGM and camera type.
		title.SetActive(false);
		title.AddComponent<LocalSceneManager>();
		Host.SetField(title.AddComponent<TitleScript>(), "m_BGM", Clip("title", 120));
		GameObject cam = new GameObject("Camera");
		cam.transform.parent = title.transform;
		cam.AddComponent<Camera>();
		Host.SetField(cam.AddComponent<TitleCamera>(), "m_Type", type);
		title.SetActive(true);
		return title;
	}

	[Fact]
	public void TouchLocksUiFadesOutAndEndsTheScene()
	{
		Host.Reset();
		GameObject root = Root();
		GameObject title = Title(TitleCamera.Type.Normal);
		UICamera ui = root.GetComponent<UICamera>();
		Steps(1);
		Assert.True(SoundManager.IsPlayingBGM());
		Assert.Same(title, LocalSceneManager.Instance.Current);

		// The touch disables the UI camera at once, then the BGM and the screen fade together.
		title.SendMessage("OnTouchButtonClick");
		Assert.False(ui.enabled);
		Steps(10); // 1.25 s: the BGM and the screen are fading, the scene still stands.
		Assert.True(title);
		Assert.False(UICtrlManager.IsEnableControl());
		Assert.InRange(SoundManager.GetVolumeBGM(), 0.01f, 0.99f);

		// Up to twelve more steps, stopping once the scene object is destroyed; afterwards the BGM
		// is silent but still playing, the UI camera is back on, and no LocalSceneManager remains.
		for (int i = 0; i < 12 && title; ++i)
		{
			Assert.False(MenuFade.IsFadeOut());	// the scene stands only until the screen is dark
			Steps(1);
		}
		Assert.Equal(0.0f, SoundManager.GetVolumeBGM());
		Assert.True(SoundManager.IsPlayingBGM());
		Assert.True(ui.enabled);
		Assert.Null(LocalSceneManager.Instance);
	}

	[Fact]
	public void TitleCameraTurnsOrSwings()
	{
		Host.Reset();
		Root();
		Transform normal = Title(TitleCamera.Type.Normal).GetComponentInChildren<Camera>().transform;
		Transform front = Title(TitleCamera.Type.Front).GetComponentInChildren<Camera>().transform;
		Steps(8); // 1 s: 6 degrees a turn of 60 s; the swing starts at 54 s of 60: -15.
		// The normal camera turns 360 degrees a minute, 6 per second: 6 after 1 s and 126 after 21
		// s.
		Assert.Equal(6.0f, normal.localRotation.eulerAngles.y, 2);
		Assert.Equal(345.0f, front.localRotation.eulerAngles.y, 2);
		Steps(160); // 21 s: the swing wrapped to 15 s of 60: +30.
		Assert.Equal(126.0f, normal.localRotation.eulerAngles.y, 2);
		Assert.Equal(30.0f, front.localRotation.eulerAngles.y, 2);
	}

	[Fact]
	public void UiLockSwitchesEveryActiveUiCamera()
	{
		Host.Reset();
		// Clears the static s_this so UICtrlManager has no instance, which is why the first
		// DisableUIControl changes nothing.
		typeof(UICtrlManager).GetField("s_this", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UICamera a = new GameObject("UI A").AddComponent<UICamera>();
		UICamera b = new GameObject("UI B").AddComponent<UICamera>();
		GameObject hidden = new GameObject("UI hidden");
		UICamera c = hidden.AddComponent<UICamera>();
		hidden.SetActive(false);

		GameManager.DisableUIControl(); // before Initialize: nothing.
		Assert.True(a.enabled && b.enabled && UICtrlManager.IsEnableControl());

		new GameObject("GameRoot").AddComponent<GameManager>();
		GameManager.DisableUIControl();
		// Only active cameras are switched; the one on the inactive object keeps its enabled flag.
		Assert.False(a.enabled || b.enabled || UICtrlManager.IsEnableControl());
		Assert.True(c.enabled);
		GameManager.EnableUIControl();
		Assert.True(a.enabled && b.enabled && UICtrlManager.IsEnableControl());
	}

	[Fact]
	public void BgmRestartsOnlyWhenAskedAndReserveWaits()
	{
		Host.Reset();
		Root();
		AudioClip a = Clip("a", 10), b = Clip("b", 10);
		AudioSource src = SoundManager.PlayBGM(a);
		Steps(8);
		// Playing the same clip again keeps its place at 1 s; passing true restarts it.
		SoundManager.PlayBGM(a);
		Assert.Equal(1.0f, SoundManager.GetTimeBGM(), 2);
		SoundManager.PlayBGM(a, true);
		Assert.Equal(0.0f, SoundManager.GetTimeBGM(), 2);

		// The reserved clip waits while a clip plays; one step after StopBGM it plays on the same
		// AudioSource.
		SoundManager.ReserveBGM(b);
		Steps(2);
		Assert.Same(a, src.clip);
		SoundManager.StopBGM();
		Steps(1);
		Assert.Same(b, src.clip);
		Assert.True(src.isPlaying);
	}

	[Fact]
	public void IntroHandsOverToTheLoopClip()
	{
		Host.Reset();
		GameObject root = Root();
		AudioClip loop = Clip("loop", 10);
		// A 2 s intro hands over to the loop clip; after 2.5 s only the loop source remains, about
		// 0.5 s in, and a pause and resume in the same frame costs no time.
		SoundManager.PlayBGM(Clip("intro", 2), false, false, loop, 2.0f);
		Steps(4);
		SoundManager.PauseBGM();
		SoundManager.ResumeBGM(); // at 0.5 s: the loop clip still waits for the intro's end
		Steps(16); // 2.5 s
		Assert.True(SoundManager.IsPlayingBGM());
		AudioSource[] sources = root.GetComponentsInChildren<AudioSource>();
		Assert.Equal("BGM_LOOP", Assert.Single(sources).name);
		Assert.Same(loop, sources[0].clip);
		Assert.InRange(SoundManager.GetTimeBGM(), 0.25f, 0.75f);
		SoundManager.PauseBGM();
		SoundManager.ResumeBGM(); // the loop clip goes on
		Assert.InRange(SoundManager.GetTimeBGM(), 0.25f, 0.75f);
	}

	[Fact]
	public void FadesAndMasterVolume()
	{
		Host.Reset();
		Root();
		AudioSource src = SoundManager.PlayBGM(Clip("a", 60));
		SoundManager.FadeOutBGM(1.0f);
		Steps(2);
		// The fade is linear: 0.25 s into a 1 s fade leaves 0.75, and after 1 s the volume is 0
		// with the clip still playing unless the fade is told to stop it.
		Assert.Equal(0.75f, src.volume, 3);
		Steps(6);
		Assert.Equal(0.0f, src.volume, 3);
		Assert.True(src.isPlaying);

		SoundManager.FadeInBGM(1.0f);
		Steps(8);
		Assert.Equal(1.0f, src.volume, 3);
		SoundManager.FadeOutBGM(1.0f, true);
		Steps(8);
		Assert.False(src.isPlaying);

		SoundManager.SetVolumeBGM(0.5f);
		SoundManager.MasterVolumeBGM = 0.8f;
		// The source volume is the set volume times the master, 0.5 * 0.8 = 0.4; the static master
		// is then put back to 1.
		Assert.Equal(0.4f, src.volume, 3);
		SoundManager.MasterVolumeBGM = 1.0f;
	}

	[Fact]
	public void SeOffPlaysNothing()
	{
		Host.Reset();
		Root();
		SoundManager.SetSEEnable(false);
		SoundManager.PlaySE(Clip("se", 1));
		// With SE off, no One shot audio object appears; once SE is back on, PlaySE creates one.
		Assert.Null(GameObject.Find("One shot audio"));
		SoundManager.SetSEEnable(true);
		SoundManager.PlaySE(Clip("se", 1));
		Assert.NotNull(GameObject.Find("One shot audio"));
	}
}
