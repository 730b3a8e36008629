/*
 * Drives the puzzle effects, the number count-up, the character motion events and the touch,
 * mouse, drag and flick input through Host frame steps, and checks the state they leave behind.
 * Each test starts from Host.Reset and builds its objects with AddComponent. It fills the fields
 * the components read, advances time with Host.Step, and asserts on positions, score, HP, labels
 * and received messages. Probe sits on the object the scripts send messages to, so counts of hits,
 * ends and clicks and the last flick can be asserted. Input comes from Input.SetTouches,
 * SetMouseButton and SetAxis, and the input scripts read it on the next step.
 */
using System;
using UnityEngine;
using Xunit;

// Puzzle effects, number count-up, character events, touch and flick input.
public class PuzzleEffectTests
{
	// Records what the scripts send to its object.
	class Probe : MonoBehaviour
	{
		/// <summary>
		/// Counters bumped by the matching handlers below; each test reads them after the steps it
		/// cares about.
		/// </summary>
		public int hits, ends, clicks;
		/// <summary>
		/// Holds the last flick received and stays null until OnFlicked arrives, so a test can
		/// reset it to null and check that no flick came.
		/// </summary>
		public MenuFlick.Flick flick;
		/// <summary>
		/// The handlers are private and found by message name, so each name must match the message
		/// the scripts send exactly.
		/// </summary>
		void CallHit() { ++hits; }
		void OnEndNumberAnime(GameObject _go) { ++ends; }
		void OnClick() { ++clicks; }
		void OnFlicked(MenuFlick.Flick _flick) { flick = _flick; }
	}

	/// <summary>
	/// Builds a PuzzleState on an object of the given name with m_hp preset through Host.SetField;
	/// the tests use both LS_PUZZLE and LS_PUZZLE(Clone) as names.
	/// </summary>
	static PuzzleState Puzzle(string _name, int _hp)
	{
		PuzzleState ps = new GameObject(_name).AddComponent<PuzzleState>();
		Host.SetField(ps, "m_hp", _hp);
		return ps;
	}

	/// <summary>
	/// One-channel clip of 88200 samples at 44100 Hz, two seconds long.
	/// </summary>
	static AudioClip Clip() { return AudioClip.Create("se", 88200, 1, 44100, false, false); }

	/// <summary>
	/// Collects every AudioSource in the scene, so a test can count how many sounds were started.
	/// </summary>
	static AudioSource[] Sounds() { return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)) as AudioSource[]; }

	/// <summary>
	/// A touch with only its position and tap count set; its other fields keep their defaults.
	/// </summary>
	static Touch Finger(float _x, float _y, int _tap = 1) { return new Touch { position = new Vector2(_x, _y), tapCount = _tap }; }

	/// <summary>
	/// Passes when the sum of the absolute per-axis differences is under 0.001; Vector2 arguments
	/// convert with z set to 0.
	/// </summary>
	static void Near(Vector3 _e, Vector3 _a) { Assert.True(Math.Abs(_e.x - _a.x) + Math.Abs(_e.y - _a.y) + Math.Abs(_e.z - _a.z) < 1e-3f, $"({_e.x}, {_e.y}, {_e.z}) != ({_a.x}, {_a.y}, {_a.z})"); }

	[Fact]
	public void ScorePopup_AddsItsPointsToThePuzzleOnceWhen03sIsCrossed()
	{
		Host.Reset();
		PuzzleState ps = Puzzle("LS_PUZZLE", 100);
		GameObject parent = new GameObject("Panel");
		GameObject go = new GameObject("PanelScore");
		PanelScore popup = go.AddComponent<PanelScore>();
		popup.m_tween_pos = go.AddComponent<TweenPosition>();
		GameObject num = new GameObject("Score");
		num.transform.parent = go.transform;
		UILabel label = num.AddComponent<UILabel>();
		popup.m_score_obj = num.AddComponent<MenuCommonNumber>();

		// Setup moves the popup under the panel, writes the points into the label, and aims the
		// tween 30 units above the given point at depth -6, so (10, 20) becomes (10, 50, -6).
		popup.Setup(new Vector2(10, 20), 150, parent);
		Assert.Same(parent.transform, go.transform.parent);
		Near(new Vector3(10, 50, -6), popup.m_tween_pos.to);
		Assert.Equal("150", label.text);
		// At 0.25 s nothing is added yet; the step to 0.35 s crosses 0.3 s and adds 150, and a
		// further second adds nothing more.
		Host.Step(0.25f);
		Assert.Equal(0, ps.Score);
		Host.Step(0.1f);
		Assert.Equal(150, ps.Score);
		Host.Step(1f);
		Assert.Equal(150, ps.Score);
	}

	[Fact]
	public void HealEffect_FliesThenHealsOnceAndEndsWhenItsTweenEnds()
	{
		Host.Reset();
		PuzzleState ps = Puzzle("LS_PUZZLE(Clone)", 50);
		GameObject go = new GameObject("HealEffect");
		HealEffect heal = go.AddComponent<HealEffect>();
		heal.m_sprite = go.AddComponent<UISprite>();
		heal.m_tween_scl = go.AddComponent<TweenScale>();
		heal.m_tween_alp = go.AddComponent<TweenAlpha>();
		// Both tweens start disabled, so the test can see the alpha tween being switched on when
		// the heal lands.
		heal.m_tween_scl.enabled = heal.m_tween_alp.enabled = false;
		heal.m_tween_alp.duration = 0.25f;
		// At its end the alpha tween sends EffectEnd to the effect's own object, which is what
		// removes it.
		heal.m_tween_alp.eventReceiver = go;
		heal.m_tween_alp.callWhenFinished = "EffectEnd";

		// The flight lasts 0.5 s: two steps bring it to 0.375 s and the third to 0.5 s, when HP
		// rises by 10, from 50 to 60, and the fade starts.
		heal.Setup(Vector2.zero, new GameObject("Panel"));
		Host.Step(0.125f);
		Host.Step(0.25f);
		Assert.True(go.transform.localPosition.y > 560f);	// past the arc's top, 0.375 s of 0.5 s
		Assert.Equal(50, ps.HP);
		Host.Step(0.125f);
		Assert.Equal(60, ps.HP);
		Assert.True(ps.IsHealing && heal.m_tween_alp.enabled);
		// Four more steps of 0.125 s outlast the 0.25 s fade; HP stays at 60, so the heal is
		// applied once, and the object is destroyed.
		for (int i = 0; i < 4; ++i) Host.Step(0.125f);
		Assert.Equal(60, ps.HP);
		Assert.False(ps.IsHealing);
		Assert.True(go == null);
	}

	[Fact]
	public void BonusAndCrossEffects_SitAtTheirDepthAndGoTheFrameAfterEffectEnd()
	{
		Host.Reset();
		GameObject parent = new GameObject("Panel");
		BonusEffect bonus = new GameObject("Bonus").AddComponent<BonusEffect>();
		CrossEffect cross = new GameObject("Cross").AddComponent<CrossEffect>();
		// Both get the same point; the expected z, -4 for the bonus and -3 for the cross, is the
		// depth each sets for itself.
		bonus.Setup(new Vector2(5, 6), parent);
		cross.Setup(new Vector2(5, 6), parent);
		Near(new Vector3(5, 6, -4), bonus.transform.localPosition);
		Near(new Vector3(5, 6, -3), cross.transform.localPosition);
		Host.Step(0.1f);
		Assert.False(bonus == null || cross == null);
		// The effects stay until EffectEnd arrives and are gone one step later.
		bonus.SendMessage("EffectEnd");
		cross.SendMessage("EffectEnd");
		Host.Step(0.1f);
		Assert.True(bonus == null && cross == null);
	}

	[Fact]
	public void CountUp_CountsToToNumberTickingOnChangesAndDropsARequestMidway()
	{
		Host.Reset();
		GameObject go = new GameObject("Number");
		UILabel label = go.AddComponent<UILabel>();
		MenuCommonNumber number = go.AddComponent<MenuCommonNumber>();
		MenuCommonNumberCountAnime anime = go.AddComponent<MenuCommonNumberCountAnime>();
		// Count from the label's start up to 2 over 0.5 s, playing SECount at each change of the
		// shown value.
		anime.ToNumber = 2;
		anime.Dulation = 0.5f;
		anime.SECount = Clip();
		Probe probe = go.AddComponent<Probe>();

		number.UpdateNumber(true);
		Host.Step(0.125f);
		Host.Step(0.125f);
		// A second UpdateNumber at 0.25 s, while the count runs, is dropped: the count goes on to
		// its end and reports it once.
		number.UpdateNumber(true);
		for (int i = 0; i < 4; ++i) Host.Step(0.125f);
		Assert.Equal("2", label.text);
		Assert.Equal(3, Sounds().Length);	// 0, 1 and 2 over five frames
		Assert.Equal(1, probe.ends);
		Assert.False(anime.IsNowPlaying);
	}

	[Fact]
	public void CharaMotEvent_HitSoundAndEffectsAtTheNamedChildOrTheCharacter()
	{
		Host.Reset();
		GameObject chara = new GameObject("Chara");
		chara.transform.position = new Vector3(1, 2, 3);
		GameObject hand = new GameObject("Hand");
		hand.transform.parent = chara.transform;
		hand.transform.localPosition = new Vector3(0, 1, 0);
		CharaMotEvent ev = chara.AddComponent<CharaMotEvent>();
		Probe probe = chara.AddComponent<Probe>();
		EffectAnimation fx = new GameObject("Fx").AddComponent<EffectAnimation>();
		Host.SetField(fx, "m_life_time", 0.25f);

		// The hit event reaches the character's own object as CallHit, which the probe counts.
		ev.OnMotEventHit();
		Assert.Equal(1, probe.hits);
		// The sound is placed at the character's position, (1, 2, 3).
		ev.OnMotEventSE(Clip());
		Near(chara.transform.position, Sounds()[0].transform.position);
		// With attachName set to a child's name, the copy goes under that child; Hand sits at
		// local (0, 1, 0), so the copy is at world (1, 3, 3).
		fx.attachName = "Hand";
		ev.OnMotEventEffect(fx.gameObject);
		// With no name the copy goes under the character itself, which gives two copies under it
		// in all.
		fx.attachName = null;
		ev.OnMotEventEffect(fx.gameObject);
		EffectAnimation atHand = hand.GetComponentInChildren<EffectAnimation>();
		Near(new Vector3(1, 3, 3), atHand.transform.position);
		EffectAnimation[] all = chara.GetComponentsInChildren<EffectAnimation>();
		Assert.Equal(2, all.Length);
		Assert.Contains(all, e => e.transform.parent == chara.transform);
		// The copies live for m_life_time, 0.25 s: both remain at 0.125 s and both are gone by
		// 0.375 s, while the template fx outside the character stays.
		Host.Step(0.125f);
		Assert.Equal(2, chara.GetComponentsInChildren<EffectAnimation>().Length);
		Host.Step(0.25f);
		Assert.Empty(chara.GetComponentsInChildren<EffectAnimation>());
		Assert.False(fx == null);
	}

	[Fact]
	public void MeshMaskAttrAndSyncTransform()
	{
		Host.Reset();
		CharaMeshMaskAttr mask = new GameObject("Mesh").AddComponent<CharaMeshMaskAttr>();
		// A list holding any letter of m_meshMaskAttrDelName hides the mesh: B is in AB, so C and
		// B hide it, and C alone shows it again.
		Host.SetField(mask, "m_meshMaskAttrDelName", "AB");
		mask.SetActive(new[] { 'C', 'B' });
		Assert.False(mask.gameObject.activeSelf);
		mask.SetActive(new[] { 'C' });
		Assert.True(mask.gameObject.activeSelf);

		GameObject go = new GameObject("Sync");
		go.transform.localPosition = new Vector3(1, 0, 0);
		go.transform.localScale = new Vector3(2, 2, 2);
		SyncTransform sync = go.AddComponent<SyncTransform>();
		Transform src = new GameObject("Src").transform;
		src.localScale = new Vector3(3, 1, 1);
		// One source drives both; the expected values fit the source position added to the
		// object's own, (1, 0, 0) + (0, 5, 0), and the scales multiplied, (2, 2, 2) times (3, 1,
		// 1).
		sync.SyncPosition = sync.SyncScale = src;
		src.localPosition = new Vector3(0, 5, 0);
		Host.Step(0.1f);
		Near(new Vector3(1, 5, 0), go.transform.localPosition);
		Near(new Vector3(6, 2, 2), go.transform.localScale);
	}

	[Fact]
	public void InputTouch_SmoothsAFingerAndFlicksOncePerTouch()
	{
		Host.Reset();
		new GameObject("Input").AddComponent<InputTouch>();
		// The tap count of 2 is passed through as given.
		Input.SetTouches(Finger(100, 100, 2));
		Host.Step(0.1f);
		Assert.Equal(1, InputTouch.GetTouchCount());
		Assert.Equal(2, InputTouch.GetTapCount());
		// The reported position moves 0.4 of the way to the finger each step: 100 to 200 gives 140
		// and a delta of 40, while the begin position stays at 100.
		Input.SetTouches(Finger(200, 100));
		Host.Step(0.1f);
		Near(new Vector2(140, 100), InputTouch.GetTouchPos());
		Near(new Vector2(40, 0), InputTouch.GetTouchDeltaPos());
		Near(new Vector2(100, 100), InputTouch.GetTouchBeginPos());
		// A flick is reported once per touch; the second read within the same touch returns zero.
		Assert.Equal(Vector2.right, InputTouch.GetFlick());
		Assert.Equal(Vector2.zero, InputTouch.GetFlick());
		// Lifting the finger ends the touch, so the next touch, dragged from y 300 down to 150,
		// gives a new downward flick.
		Input.SetTouches();
		Host.Step(0.1f);
		Input.SetTouches(Finger(300, 300));
		Host.Step(0.1f);
		Input.SetTouches(Finger(300, 150));
		Host.Step(0.1f);
		Assert.Equal(-Vector2.up, InputTouch.GetFlick());
	}

	[Theory]
	[InlineData(-10f, 10f, 4f, 0f)]	// spread: pinch out
	[InlineData(10f, -10f, -4f, 0f)]	// close: pinch in
	[InlineData(10f, 10f, 0f, 4f)]	// the same way: a two-finger drag
	public void InputTouch_TwoFingersPinchOrDrag(float _dx0, float _dx1, float _pinch, float _drag)
	{
		Host.Reset();
		new GameObject("Input").AddComponent<InputTouch>();
		// The fingers start 200 apart; after the move each reported position moves 0.4 of its
		// finger's move, 4 for a move of 10.
		Input.SetTouches(Finger(100, 100), Finger(300, 100));
		Host.Step(0.1f);
		Input.SetTouches(Finger(100 + _dx0, 100), Finger(300 + _dx1, 100));
		Host.Step(0.1f);
		// The pinch is expected to be +4 when the smoothed fingers move apart by 4 each, -4 when
		// they close, and 0 when they move the same way, which reads as a drag of 4; the centre
		// moves 0.4 of the fingers' mean move, hence 200 + 0.2 * (dx0 + dx1).
		Assert.Equal(_pinch, InputTouch.GetPinchInOut(), 3);
		Near(new Vector2(_drag, 0), InputTouch.GetTwoTouchDeltaPos());
		Near(new Vector2(200 + 0.2f * (_dx0 + _dx1), 100), InputTouch.GetPinchCenterPos());
	}

	[Fact]
	public void InputTouch_MouseStandsInWithoutFingers()
	{
		Host.Reset();
		new GameObject("Input").AddComponent<InputTouch>();
		// Moving the mouse with no button held gives no touch.
		Input.mousePosition = new Vector3(100, 100, 0);
		Host.Step(0.05f);
		Assert.Equal(0, InputTouch.GetTouchCount());
		Input.SetMouseButton(0, true);
		Host.Step(0.05f);
		// With the left button held, the position follows the mouse directly, but the delta is (3,
		// 6), three tenths of the (10, 20) move, and the flick is up.
		Input.mousePosition = new Vector3(110, 120, 0);
		Host.Step(0.05f);
		Assert.Equal(1, InputTouch.GetTouchCount());
		Near(new Vector2(110, 120), InputTouch.GetTouchPos());
		Near(new Vector2(3, 6), InputTouch.GetTouchDeltaPos());
		Near(new Vector2(100, 100), InputTouch.GetTouchBeginPos());
		Assert.Equal(Vector2.up, InputTouch.GetFlick());
		// A release and a new press 0.05 s apart count as a second tap.
		Input.SetMouseButton(0, false);
		Host.Step(0.05f);
		Input.SetMouseButton(0, true);
		Host.Step(0.05f);
		Assert.Equal(2, InputTouch.GetTapCount());	// a double click

		Input.SetMouseButton(0, false);
		// Right and middle buttons together give two touches; the move from (110, 120) to (120,
		// 140) gives a two-touch delta of (3, 6) and a centre of (115, 130), the midpoint.
		Input.SetMouseButton(1, true);
		Input.SetMouseButton(2, true);
		Input.mousePosition = new Vector3(120, 140, 0);
		Host.Step(0.05f);
		Assert.Equal(2, InputTouch.GetTouchCount());
		Near(new Vector2(3, 6), InputTouch.GetTwoTouchDeltaPos());
		Near(new Vector2(115, 130), InputTouch.GetPinchCenterPos());
		// A scroll of 0.5 reads as a pinch of 50, a hundred times the axis, and puts the pinch
		// centre at the mouse.
		Input.SetAxis("Mouse ScrollWheel", 0.5f);
		Assert.Equal(50f, InputTouch.GetPinchInOut(), 3);
		Near(new Vector2(120, 140), InputTouch.GetPinchCenterPos());
	}

	[Fact]
	public void MenuDragEvent_DragsTheListAndItsFlickScalesTheDragToTheUI()
	{
		Host.Reset();
		// A 568-high screen under a UIRoot with manualHeight 1136 gives a factor of 2 from screen
		// to UI units.
		Screen.height = 568;
		GameObject root = new GameObject("UIRoot");	// the top-most object, as NGUI has it
		root.AddComponent<UIRoot>().manualHeight = 1136;
		GameObject list = new GameObject("List");
		list.transform.parent = root.transform;
		MenuDrag drag = list.AddComponent<MenuDrag>();
		Probe probe = list.AddComponent<Probe>();
		// MenuFlick on the list sends OnFlicked to the list, where the probe records it.
		list.AddComponent<MenuFlick>().Object = list;
		GameObject button = new GameObject("Button");
		button.AddComponent<MenuDragEvent>().Drag = drag;

		// The button passes press, drag and click on to the list it names, so the list moves and
		// the probe sees both the click and the flick.
		button.SendMessage("OnPress", true);
		button.SendMessage("OnDrag", new Vector2(3, 4));
		button.SendMessage("OnPress", false);
		button.SendMessage("OnClick");
		Near(new Vector3(6, 8, 0), list.transform.localPosition);	// the drag in UI units
		Assert.Equal(1, probe.clicks);
		Assert.True(probe.flick.m_is_flicked_y);	// (3,4) is (6,8) in the UI: speed 10
		Assert.Equal(1f, probe.flick.m_flicked_dir_y);

		// A press while the flick is off is not taken: no flick from the last drag's speed.
		probe.flick = null;
		list.GetComponent<MenuFlick>().enabled = false;
		button.SendMessage("OnPress", true);
		button.SendMessage("OnPress", false);
		Assert.Null(probe.flick);
	}

	[Theory]
	[InlineData(0f, 0f, 20f, 5f, 1, 1f)]	// by speed: x
	[InlineData(0f, 0f, -5f, -20f, 2, -1f)]	// by speed: y
	[InlineData(0f, 0f, 8f, -8f, 1, 1f)]	// by speed, a tie: x
	[InlineData(325f, 0f, 1f, 0f, 1, 1f)]	// by distance: x past 320
	[InlineData(0f, -570f, 0f, -1f, 2, -1f)]	// by distance: y past 568
	[InlineData(400f, -600f, 1f, 1f, 2, -1f)]	// both past: the farther
	[InlineData(-600f, 600f, -1f, 1f, 1, -1f)]	// both past, a tie: x
	[InlineData(300f, 500f, 1f, 1f, 0, 0f)]	// neither: none
	public void MenuFlick_ByLastDragSpeedElseByDistance(float _x1, float _y1, float _x2, float _y2, int _axis, float _dir)
	{
		Host.Reset();
		GameObject go = new GameObject("List");
		Probe probe = go.AddComponent<Probe>();
		go.AddComponent<MenuFlick>().Object = go;
		// A fast last drag decides alone, taking its larger axis and x on a tie. Otherwise the
		// total drag decides against 320 on x and 568 on y, taking the larger total when both pass
		// and x on a tie.
		go.SendMessage("OnPress", true);
		go.SendMessage("OnDrag", new Vector2(_x1, _y1));
		go.SendMessage("OnDrag", new Vector2(_x2, _y2));
		go.SendMessage("OnPress", false);
		// An axis of 0 means no flick is expected.
		if (_axis == 0) { Assert.Null(probe.flick); return; }
		Assert.Equal(_axis == 1, probe.flick.m_is_flicked_x);
		Assert.Equal(_axis == 2, probe.flick.m_is_flicked_y);
		Assert.Equal(_dir, _axis == 1 ? probe.flick.m_flicked_dir_x : probe.flick.m_flicked_dir_y);
	}
}
