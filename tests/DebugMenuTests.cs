/*
 * Builds a DebugMenu with its L5UITextList the way a loaded scene has them, then acts as a user by
 * sending NGUI-style messages to the row labels. Each test starts from Host.Reset. It then checks
 * what the rows read and what they change: page moves, screen size, active flags, save values, the
 * BGM volume and the FPS counter. Rows are picked by the end of their text. Tap and Drag first set
 * UICamera.currentTouch.pos, because the touch's x decides which way a tap steps a number.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The debug menu on its text list, driven as NGUI would, and the FPS counter.</summary>
public class DebugMenuTests
{
	/// <summary>
	/// 1 / DT is 8 frames a second of game time, the rate the FPS test expects its counter to read
	/// near.
	/// </summary>
	const float DT = 0.125f;

	/// <summary>The menu's object, inactive until its fields are set, as a loaded scene has it.</summary>
	static L5UITextList Menu(params DebugMenu.Resolution[] res)
	{
		GameObject go = new GameObject("DebugMenu");
		go.SetActive(false);
		L5UITextList list = go.AddComponent<L5UITextList>();
		DebugMenu menu = go.AddComponent<DebugMenu>();
		// Host.SetField writes the private serialized fields by name before activation, as a
		// scene's data would be in place.
		Host.SetField(menu, "m_ui_text_list", list);
		Host.SetField(menu, "m_resolution_list", res);
		go.SetActive(true);
		// One frame is stepped before the list is handed back, so every test sees the menu after
		// its first frame.
		Host.Step(DT);
		return list;
	}

	/// <summary>The FPS counter as the game's root holds it (the system page reads it).</summary>
	static UILabel Fps()
	{
		GameObject fps = new GameObject("FpsCounter");
		fps.SetActive(false);
		fps.AddComponent<FpsCounter>();
		GameObject label = new GameObject("Label");
		// The label goes under the counter's object before activation; the FPS test reads this
		// label's text.
		label.transform.parent = fps.transform;
		UILabel text = label.AddComponent<UILabel>();
		fps.SetActive(true);
		return text;
	}

	/// <summary>
	/// Every label's text in GetComponentsInChildren order, which the page assertions take as
	/// top-to-bottom order.
	/// </summary>
	static string[] Rows(L5UITextList list) { return list.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray(); }

	/// <summary>
	/// The first label whose text ends with the given text, so a row is found whatever prefix it
	/// has, such as "[0] " or "[○] "; First throws if none matches.
	/// </summary>
	static GameObject Row(L5UITextList list, string text) { return list.GetComponentsInChildren<UILabel>().First(l => l.text.EndsWith(text)).gameObject; }

	static string Text(L5UITextList list, string text) { return Row(list, text).GetComponent<UILabel>().text; }

	static void Tap(L5UITextList list, string text, float x = 100)
	{
		GameObject row = Row(list, text);
		UICamera.currentTouch.pos = new Vector2(x, 500);
		// Press, release, then click: the order NGUI sends for a tap.
		row.SendMessage("OnPress", true);
		row.SendMessage("OnPress", false);
		row.SendMessage("OnClick");
	}

	static void Drag(L5UITextList list, string text, params Vector2[] deltas)
	{
		GameObject row = Row(list, text);
		// The press starts mid-screen, so only the deltas decide the change.
		UICamera.currentTouch.pos = new Vector2(320, 500);
		row.SendMessage("OnPress", true);
		foreach (Vector2 d in deltas) row.SendMessage("OnDrag", d);
		row.SendMessage("OnPress", false);
	}

	[Fact]
	public void PagesOpenGoBackAndClose()
	{
		Host.Reset();
		L5UITextList list = Menu();
		Assert.Equal(new[] { "【デバッグメニュー】", "システム ⇒", "セーブデータ ⇒", "パズル ⇒", "オブジェクト ⇒", "解像度 ⇒", "メニューを閉じる" }, Rows(list));
		// Rows run downward: a later row has a smaller local y.
		Assert.True(Row(list, "システム ⇒").transform.localPosition.y < Row(list, "【デバッグメニュー】").transform.localPosition.y);

		Tap(list, "セーブデータ ⇒");
		Assert.Equal("【⇒ セーブデータ】", Rows(list)[0]);
		// The save page has ten rows, its title included.
		Assert.Equal(10, Rows(list).Length);
		Tap(list, "キャラ開示設定 ⇒");
		Assert.Equal("【⇒ キャラ開示】", Rows(list)[0]);
		Tap(list, "セーブメニューへ戻る");
		Assert.Equal("【⇒ セーブデータ】", Rows(list)[0]);
		Tap(list, "デバッグメニューへ戻る");
		// Back on the main page, with its seven rows.
		Assert.Equal(7, Rows(list).Length);

		Tap(list, "メニューを閉じる");
		// Closing turns off the object that the menu and the list share.
		Assert.False(list.gameObject.activeSelf);
	}

	[Fact]
	public void ResolutionPageListsTheSizes()
	{
		Host.Reset();
		L5UITextList list = Menu(new DebugMenu.Resolution { x = 640, y = 1136 }, new DebugMenu.Resolution { x = 1080, y = 1920 });
		Tap(list, "解像度 ⇒");
		// This page has no title row: one "WxH" row a size, then the back row.
		Assert.Equal(new[] { "640x1136", "1080x1920", "デバッグメニューへ戻る" }, Rows(list));

		Assert.Contains("Change Resolution:1080x1920", ConsoleLog.Of(() => Tap(list, "1080x1920")));
		Assert.Equal(1080, Screen.width);
		Assert.Equal(1920, Screen.height);
	}

	[Fact]
	public void ObjectPageListsTheSceneAndTogglesActive()
	{
		Host.Reset();
		// The object page lists the scene root and its children, with [○] for active and [－] for
		// inactive.
		GameObject scene = new GameObject("LS_PUZZLE");
		scene.AddComponent<LocalSceneManager>();
		new GameObject("A").transform.parent = scene.transform;
		GameObject b = new GameObject("B");
		b.transform.parent = scene.transform;
		b.SetActive(false);
		L5UITextList list = Menu();

		Tap(list, "オブジェクト ⇒");
		Assert.Equal(new[] { "【⇒ オブジェクト】", "[○] LS_PUZZLE", "[○] A", "[－] B", "デバッグメニューへ戻る" }, Rows(list));
		// "] B" matches only B's row; each tap flips B's active state and the row's mark.
		Tap(list, "] B");
		Assert.True(b.activeSelf);
		Assert.Equal("[○] B", Text(list, "] B"));
		Tap(list, "] B");
		Assert.False(b.activeSelf);
	}

	[Fact]
	public void NumberRowsStepByTapAndDragWithinTheirRange()
	{
		Host.Reset();
		SaveData save = SaveData.Instance;
		save.m_clear_count = 0;
		save.m_combo_max = 998;
		save.m_score_max = 12345;
		Fps();
		L5UITextList list = Menu();
		Tap(list, "セーブデータ ⇒");

		Tap(list, "パズルのクリア回数", 500); // right half: +1
		Tap(list, "パズルのクリア回数", 500);
		Tap(list, "パズルのクリア回数", 100); // left half: -1
		Assert.Equal(1, save.m_clear_count);
		// Two more steps down from 1 would give -1; the row holds at 0, its lower bound.
		Tap(list, "パズルのクリア回数", 100);
		Tap(list, "パズルのクリア回数", 100);
		Assert.Equal("[0] パズルのクリア回数", Text(list, "パズルのクリア回数"));

		// 640 / 1000 px a step is raised to 10: 25 + 10 px make 3 steps.
		Drag(list, "パズルのクリア回数", new Vector2(25, 0), new Vector2(10, 2));
		// 35 px gives 3 whole steps of 10 px, and the 5 px left over add no fourth.
		Assert.Equal(3, save.m_clear_count);
		// 50 px is 5 steps, which would take 998 to 1003; the row stops at 1000.
		Drag(list, "コンボの最大数", new Vector2(50, 0));
		Assert.Equal(1000, save.m_combo_max);

		Assert.Equal("[12345] ハイスコア", Text(list, "ハイスコア"));
		Tap(list, "ハイスコア", 500);
		// One step up from 12345 lands on 12400, not 12445.
		Assert.Equal(12400, save.m_score_max);

		// BGM volume 0..10: 64 px a step.
		SoundManager.MasterVolumeBGM = 1.0f;
		Tap(list, "デバッグメニューへ戻る");
		Tap(list, "システム ⇒");
		// At a volume of 1.0 the row shows 10; -130 px is 2 whole steps of 64 px down, so it shows
		// 8.
		Drag(list, "BGMボリューム", new Vector2(-130, 0));
		Assert.Equal("[8] BGMボリューム", Text(list, "BGMボリューム"));
		// The static volume is put back, so later tests start from 1.0.
		SoundManager.MasterVolumeBGM = 1.0f;
	}

	[Fact]
	public void VerticalDragScrollsAndChangesNoValue()
	{
		Host.Reset();
		SaveData.Instance.m_clear_count = 5;
		L5UITextList list = Menu();
		Tap(list, "セーブデータ ⇒");
		Transform row = Row(list, "パズルのクリア回数").transform;
		float y = row.localPosition.y;

		// Sideways moves after it count for nothing until the next press.
		Drag(list, "パズルのクリア回数", new Vector2(3, 30), new Vector2(50, 0));
		Assert.Equal(5, SaveData.Instance.m_clear_count);
		// The row moved with the 30 px of vertical drag; the last argument is the number of
		// decimal places compared.
		Assert.Equal(y + 30, row.localPosition.y, 3);
	}

	[Fact]
	public void FpsCounterShownFromTheMenuShowsRateAndMemory()
	{
		Host.Reset();
		UILabel text = Fps();
		GameObject fps = FpsCounter.Instance.gameObject;
		// Fps() activated this object, so false here means the counter switched itself off until
		// the menu row shows it.
		Assert.False(fps.activeSelf);

		L5UITextList list = Menu();
		Tap(list, "システム ⇒");
		Tap(list, "FPS表示");
		Assert.True(fps.activeSelf);
		Assert.Equal("[○] FPS表示", Text(list, "FPS表示"));

		// The first frame after showing it reads 00.00.
		Host.Step(DT);
		Assert.StartsWith("FPS:00.00  MEM:", text.text);
		// Eight more steps add one second of game time; the rate must then read between 7 and 10,
		// followed by the memory in use over the total in MB.
		for (int i = 0; i < 8; ++i) Host.Step(DT);
		Match m = Regex.Match(text.text, @"^FPS:(\d\d\.\d\d)  MEM:\d+\.\d\d/\d+MB$");
		Assert.True(m.Success, text.text);
		Assert.InRange(float.Parse(m.Groups[1].Value), 7.0f, 10.0f);
	}
}
