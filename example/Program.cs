// The start: does the host's part. It builds, in code, what the title scene holds and runs it frame by
// frame on the stand-in engine, printing one line for each thing that happens.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// One step is 1/30 s, so the 600-step loop below covers at most 20 s of game time.
	/// </summary>
	const float FRAME = 1.0f / 30.0f;

	public static int Main(string[] args)
	{
		Host.Reset();
		Application.dataPath = FindDataPath();

		// The game's root.
		GameObject root = Inactive("GameRoot", null);
		root.AddComponent<GameManager>();
		root.AddComponent<SceneManager>();
		root.AddComponent<SoundManager>();
		root.AddComponent<AssetLoader>();
		root.AddComponent<GameDataManager>();
		root.AddComponent<InputTouch>();
		root.AddComponent<UICamera>();
		Inactive("SceneUI", root).AddComponent<SceneUIScript>();

		GameObject fade = Inactive("Fade", root);
		fade.AddComponent<UISprite>().color = Color.black;
		fade.AddComponent<MenuFade>();

		GameObject fps = Inactive("FpsCounter", root);
		fps.AddComponent<FpsCounter>();
		Inactive("Label", fps).AddComponent<UILabel>();

		GameObject debug = Inactive("DebugMenu", root);
		L5UITextList list = debug.AddComponent<L5UITextList>();
		DebugMenu menu = debug.AddComponent<DebugMenu>();
		// These fields are set while the object is still inactive, so the component already holds
		// them when it wakes.
		Host.SetField(menu, "m_ui_text_list", list);
		Host.SetField(menu, "m_resolution_list", new DebugMenu.Resolution[] {
			new DebugMenu.Resolution { x = 640, y = 1136 },
			new DebugMenu.Resolution { x = 1080, y = 1920 },
		});

		// The title scene.
		GameObject title = Inactive("LS_TITLE", null);
		title.AddComponent<LocalSceneManager>();
		TitleScript script = title.AddComponent<TitleScript>();
		Host.SetField(script, "m_BGM", AudioClip.Create("title_bgm", 44100 * 120, 2, 44100, false, false));
		GameObject cam = Inactive("Main Camera", title);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AspectCamera>();
		cam.AddComponent<TitleCamera>();

		// The root is switched on before the title, so its managers wake first; the children under
		// each root come alive with it.
		root.SetActive(true);
		title.SetActive(true);
		Host.Step(FRAME);

		Console.WriteLine("system text: " + GameDataManager.SystemText.SearchTextString("SYS_TITLE"));
		Console.WriteLine("BGM playing: " + SoundManager.IsPlayingBGM());
		PrintRows(list);

		// FindRow returns null when no row shows this text, and then the SendMessage calls below
		// would throw.
		GameObject row = FindRow(list, "システム ⇒");
		// The press is placed at the middle of the screen, as if a finger tapped there.
		UICamera.currentTouch.pos = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		// A tap is sent as press, release, then click, in that order.
		row.SendMessage("OnPress", true);
		row.SendMessage("OnPress", false);
		row.SendMessage("OnClick");
		Console.WriteLine("tapped: システム ⇒");
		PrintRows(list);

		title.SendMessage("OnTouchButtonClick");
		Console.WriteLine("title touched");
		string last = null;
		// A destroyed GameObject tests false, so the loop ends as soon as the title scene is
		// destroyed.
		for (int i = 0; i < 600 && title; ++i)
		{
			Host.Step(FRAME);
			string state = string.Format("BGM volume {0:0.0}, screen dark: {1}", SoundManager.GetVolumeBGM(), MenuFade.IsFadeOut());
			// A line is printed only when the volume or the dark state changes, not once per
			// frame.
			if (state != last)
			{
				Console.WriteLine(state);
				last = state;
			}
		}
		Console.WriteLine(title ? "the title scene is still there" : "the title scene has ended");
		// The exit code is 0 when the scene ended within the frame limit and 1 when it did not.
		return title ? 1 : 0;
	}

	/// <summary>
	/// An object that stays inactive until its serialized fields are set, as a loaded scene has them.
	/// </summary>
	static GameObject Inactive(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		// A root object is left inactive for the caller to switch on, but a child is switched on
		// at once because it stays hidden while its root is inactive.
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.SetActive(true);
		}
		return go;
	}

	static void PrintRows(L5UITextList list)
	{
		// Only rows that are active in the hierarchy are listed.
		foreach (UILabel label in list.GetComponentsInChildren<UILabel>())
		{
			Console.WriteLine("  row: " + label.text);
		}
	}

	static GameObject FindRow(L5UITextList list, string text)
	{
		foreach (UILabel label in list.GetComponentsInChildren<UILabel>())
		{
			if (label.text == text) { return label.gameObject; }
		}
		return null;
	}

	/// <summary>
	/// The folder that holds src/Resources, found from where this file was built.
	/// </summary>
	static string FindDataPath([CallerFilePath] string source = "")
	{
		// The file's directory plus ../src, so example/Program.cs gives the src folder beside
		// example.
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "src"));
	}
}
