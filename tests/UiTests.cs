/*
 * Tests the layout-driven menus: taps reach only enabled, shown items; the main and play menus
 * load the level; the menu bar animates in, runs its buttons and hides; and the sound master keeps
 * mute across a scene load and pauses loops in a pause state. The later tests check the rules
 * beneath these: tap routing by layer and consumption, placement of rects from screen fractions,
 * anchors and the design size, and the blending of keyframe types by weight. Boot starts on a
 * named scene and empties the scene log, so Loaded shows only what the test itself causes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class UiTests
{
	static Run Boot(string scene)
	{
		var run = new Run();
		// The third argument names the scene to start on.
		Host.Game.Boot(run.Prefs, null, scene);
		// 40 frames let the scene and its layout settle before the test reads rects.
		run.Frames(40);
		run.Loaded();
		return run;
	}

	// the centre of an item's on-screen rect, as a tap command
	static string Tap(LayoutContainer gui, string id)
	{
		var r = gui.layout[id].CurrentRect;
		// The centre is truncated to whole pixels, so the tap falls inside the item.
		return "tap " + (int)(r.x + r.width / 2) + " " + (int)(r.y + r.height / 2);
	}

	// ---------------------------------------------------------------- the jobs

	[Fact]
	public void LayoutAnswersTapsOnlyInsideEnabledShownItems()
	{
		using var run = new Run();
		Host.Game.Boot(run.Prefs, null, "MainMenu");
		var gui = Static.InGameGUIs["MainMenu"];
		// After only five frames the layout is loaded but its items are still at their Initial
		// keyframe.
		run.Frames(5);
		run.Loaded();
		Assert.True(gui.Loaded);
		Assert.Equal(PageLayout.KeyframeType.Initial, gui.layout["StoryButton"].State.current_type);
		run.Frames(30);
		// Rounding drops float error from the animated rects.
		Assert.Equal(new Rect(336, 288, 288, 77), Round(gui.layout["StoryButton"].CurrentRect));
		Assert.Equal(new Rect(336, 384, 288, 77), Round(gui.layout["NewGameButton"].CurrentRect));
		// Each tap hits the centre of its button; for Story that is 336 + 288 / 2 = 480 and 288 +
		// 77 / 2 = 326.5, truncated to 326.
		const string story = "tap 480 326", newGame = "tap 480 422";

		// A tap outside every item does nothing, and New Game is not enabled yet, so nothing
		// loads.
		run.Do("tap 20 20\n" + newGame);
		Assert.True(gui.GetEnabled("StoryButton"));
		Assert.Empty(run.Loaded());

		// While the layout animates out, a tap on Story is ignored.
		gui.AutoAnimateOut();
		run.Do(story);
		Assert.True(gui.GetEnabled("StoryButton"));
		// Once out, the layout is not visible, and taps on it stay ignored.
		run.Frames(30);
		Assert.False(gui.Visible);
		run.Do(story);
		Assert.True(gui.GetEnabled("StoryButton"));

		gui.AutoAnimateIn();
		run.Frames(30);
		run.Do(story);
		// Shown again, the Story tap switches pages: Story is disabled and New Game now loads the
		// main scene.
		Assert.False(gui.GetEnabled("StoryButton"));
		run.Do(newGame);
		Assert.Equal(new[] { "Main Scene" }, run.Loaded());
	}

	[Fact]
	public void MainMenuStoryBackAndPlay()
	{
		using var run = Boot("MainMenu");
		var gui = Static.InGameGUIs["MainMenu"];
		string[] main = { "Background", "Title", "StoryButton", "StoryLabel" };
		string[] story = { "Background", "Title", "ContinueButton", "NewGameButton", "ContinueLabel", "NewGameLabel", "BackButton", "BackLabel" };
		// At first only the main page's items are enabled, listed in layout order.
		Assert.Equal(main, gui.layout.Where(d => d.Enabled).Select(d => d.id).ToArray());

		run.Do(Tap(gui, "StoryButton"));
		Assert.Equal(story, gui.layout.Where(d => d.Enabled).Select(d => d.id).ToArray());
		run.Do(Tap(gui, "BackButton"));
		Assert.Equal(main, gui.layout.Where(d => d.Enabled).Select(d => d.id).ToArray());

		// Continue on the story page loads the main scene.
		run.Do(Tap(gui, "StoryButton") + "\n" + Tap(gui, "ContinueButton"));
		Assert.Equal(new[] { "Main Scene" }, run.Loaded());
	}

	[Fact]
	public void PlayMenuLoadsMainScene()
	{
		using var run = Boot("OpenMenu");
		// 100 frames let the whole load chain run.
		run.Do(Tap(Static.InGameGUIs["OpenMenu"], "Play Button") + "\nframes 100");
		Assert.DoesNotContain(LogSink.Lines, l => l.StartsWith("Error"));
		// The main scene is logged twice: once when Play loads it and again at the end of the
		// level chain.
		Assert.Equal(new[] { "Main Scene", "Unloader", "LevelLoader", "NarrativeLoader", "AssetLoader", "Main Scene" }, run.Loaded());
		// The level is the diner, and level data is in place afterwards.
		Assert.Equal("diner", Static.GameNavigator.CurrentLevel);
		Assert.NotNull(Static.LevelData);
	}

	[Fact]
	public void MenuBarShowsButtonsRunsThemAndHides()
	{
		using var run = Boot("OpenMenu");
		var menus = Static.MenuController;
		var bar = menus.bar;
		var calls = new List<string>();
		// Buttons go in slots 1 and 3; the first closes the bar before its action runs, and its
		// action records whether slot 1 is still enabled at that moment.
		menus.Init(
			new MenuController.ButtonInfo { position = 1, button = MenuButton.Menu, closeBeforeAction = true, function = e => calls.Add("menu, bar shown: " + bar.GetEnabled("Button_1")) },
			new MenuController.ButtonInfo { position = 3, button = MenuButton.Restart, function = e => calls.Add("restart") });
		// Init starts the bar's intro animation, which is over within 20 frames.
		Assert.True(menus.menuAnimating);
		run.Frames(20);
		Assert.False(menus.menuAnimating);
		// Only the slots given a button are enabled.
		Assert.Equal(new[] { true, false, true, false }, Slots().Select(bar.GetEnabled).ToArray());
		Assert.Equal(new Rect(259, 525, 96, 96), Round(bar.layout["Button_1"].CurrentRect));
		Assert.Equal(new Rect(490, 525, 96, 96), Round(bar.layout["Button_3"].CurrentRect));
		// The icon is picked by frame time: the frame time times 9, truncated, gives the
		// MenuButton value.
		Assert.Equal((int)MenuButton.Restart, (int)(bar.GetFrameTime("Button_3") * 9));

		// A tap between the bar's buttons runs nothing.
		run.Do("tap 400 570");
		run.Do(Tap(bar, "Button_3"));
		// A button tap plays the menu's tap sound.
		Assert.Contains(Static.SoundMaster.sounds, s => s.clip == menus.tapSound);
		run.Frames(20);
		// Restart runs within 20 frames, and because it lacks closeBeforeAction the bar stays
		// shown.
		Assert.Equal(new[] { "restart" }, calls);
		Assert.True(bar.GetEnabled("Button_3"));

		run.Do(Tap(bar, "Button_1"));
		run.Frames(20);
		// The menu action saw its own slot already disabled, since closeBeforeAction hides the bar
		// first; every slot ends disabled.
		Assert.Equal(new[] { "restart", "menu, bar shown: False" }, calls);
		Assert.DoesNotContain(true, Slots().Select(bar.GetEnabled));

		menus.Init(new MenuController.ButtonInfo { position = 2, function = e => calls.Add("back") });
		run.Frames(20);
		string back = Tap(bar, "Button_2");
		// The tap point is taken while the button is shown, then the bar animates out before the
		// tap lands.
		menus.StartCoroutine(menus.AnimateOut());
		run.Frames(20);
		run.Do(back);
		// The tap on the hidden bar runs nothing, so the count stays at 2.
		Assert.Equal(2, calls.Count);
		Assert.False(bar.GetEnabled("Button_2"));
	}

	static IEnumerable<string> Slots()
	{
		// The four slot ids, Button_1 to Button_4.
		return Enumerable.Range(1, 4).Select(i => "Button_" + i);
	}

	[Fact]
	public void SoundsPlayMuteStaysAndLoopsPauseInThePauseState()
	{
		using var run = Boot("OpenMenu");
		try
		{
			var sound = Static.SoundMaster;
			// A half-second clip plays at once and is gone from the list within 20 frames.
			sound.PlaySFX(new AudioClip { name = "shot", length = 0.5f });
			Assert.True(sound.sounds.Single().IsPlaying);
			run.Frames(20);
			Assert.Empty(sound.sounds);

			sound.ToggleMute();
			// Mute must outlive a scene load: the sound master stays the same object and the
			// listener volume stays 0.
			Static.Loader.LoadLevels("MainMenu");
			run.Frames(5);
			Assert.Equal(new[] { "MainMenu" }, run.Loaded());
			Assert.Same(sound, Static.SoundMaster);
			Assert.True(sound.Muted);
			Assert.Equal(0f, AudioListener.volume);
			Static.MenuController.Init(new MenuController.ButtonInfo { position = 2, button = MenuButton.Sound, function = e => sound.ToggleMute() });
			run.Frames(20);
			// While muted, a Sound button shows the Mute icon.
			Assert.Equal((int)MenuButton.Mute, (int)(Static.MenuController.bar.GetFrameTime("Button_2") * 9));

			var loop = sound.PlayCancellableLoopingSFX(new AudioClip { name = "vortex", length = 1 });
			var shot = sound.PlayCancellableSFX(new AudioClip { name = "shot", length = 5 });
			// A state carrying a PauseSoundOnState; entering it pauses loops.
			var pause = new GameObject("Pause", typeof(StateMachineState), typeof(PauseSoundOnState)).GetComponent<StateMachineState>();
			run.Frames(1);
			Assert.True(loop.IsPlaying);
			pause.OnEnter();
			run.Frames(60);
			// The loop is paused yet kept in the list, the one-shot keeps playing, and leaving the
			// state resumes the loop.
			Assert.False(loop.IsPlaying);
			Assert.True(shot.IsPlaying);
			Assert.Contains(loop, sound.sounds);
			pause.OnExit();
			Assert.True(loop.IsPlaying);

			sound.ToggleMute();
			// Unmuting restores the listener volume to 1.
			Assert.Equal(1f, AudioListener.volume);
		}
		finally
		{
			// The listener volume is global, so it is restored even when an assertion fails, for
			// the tests that follow.
			AudioListener.volume = 1;
		}
	}

	// ---------------------------------------------------------------- the rules they rest on

	[Fact]
	public void TapsGoToTheHighestLayerUnderThePointUntilOneConsumesThem()
	{
		using var run = Boot("MainMenu");
		var gui = Static.InGameGUIs["MainMenu"];
		var seen = new List<string>();
		// The background consumes its taps; the label only observes them.
		gui["Background"].Taps().Consume(e => seen.Add("Background"));
		gui["StoryLabel"].Taps().Subscribe(e => seen.Add("StoryLabel"));
		Static.MenuController.Init(new MenuController.ButtonInfo { position = 1, function = e => seen.Add("bar") });
		run.Frames(20);

		run.Do(Tap(gui, "StoryButton"));
		// The label sees the tap and the button below it switches pages, so the tap never reaches
		// the background.
		Assert.Equal(new[] { "StoryLabel" }, seen);
		Assert.True(gui.GetEnabled("BackButton"));

		seen.Clear();
		run.Do("tap 20 20\n" + Tap(Static.MenuController.bar, "Button_1"));
		run.Frames(20);
		// The corner tap hits only the background, which consumes it; the bar's tap reaches its
		// button.
		Assert.Equal(new[] { "Background", "bar" }, seen);
	}

	/// <summary>
	/// Builds a one-item desktop layout with a 480 by 320 design size, the size anchored rects are
	/// placed in.
	/// </summary>
	static PageLayout.ImageData Item(bool auto, params PageLayout.RectInfo[] rects)
	{
		var item = new PageLayout.ImageItem { id = "item", auto_animate = auto };
		item.rect_lists.Add(new PageLayout.RectList { platform = Target_Platform.desktop, rects = rects.ToList() });
		return new PageLayout.ImageData { item = item, platform = Target_Platform.desktop, scale = new Rect(0, 0, 480, 320) };
	}

	/// <summary>
	/// A keyframe of the given type and time, its rect in screen fractions unless anchored.
	/// </summary>
	static PageLayout.RectInfo Key(PageLayout.KeyframeType type, float time, float x, float y, float w, float h, TextAnchor anchor = TextAnchor.UpperLeft, bool anchored = false)
	{
		return new PageLayout.RectInfo { keyframe_type = type, keyframe_time = time, rect = new Rect(x, y, w, h), anchor = anchor, anchored = anchored };
	}

	[Fact]
	public void RectsArePlacedByScreenFractionAnchorAndDesignSize()
	{
		var screen = new Rect(0, 0, 960, 640);
		var data = Item(true);
		// A plain rect scales by the screen: 0.1 x 960 = 96, 0.2 x 640 = 128, 0.3 x 960 = 288 and
		// 0.4 x 640 = 256.
		Assert.Equal(new Rect(96, 128, 288, 256), data.DisplayRect(Key(0, 0, 0.1f, 0.2f, 0.3f, 0.4f), screen));
		// With LowerRight the offset is measured from the bottom-right corner: 960 - 288 = 672 and
		// 640 - 256 = 384.
		Assert.Equal(new Rect(672, 384, 288, 256), data.DisplayRect(Key(0, 0, 0, 0, 0.3f, 0.4f, TextAnchor.LowerRight), screen));
		// A negative x moves the rect further left: 672 - 0.1 x 960 = 576.
		Assert.Equal(new Rect(576, 384, 288, 256), data.DisplayRect(Key(0, 0, -0.1f, 0, 0.3f, 0.4f, TextAnchor.LowerRight), screen));
		// MiddleCenter centres the rect: (960 - 480) / 2 = 240.
		Assert.Equal(new Rect(240, 160, 480, 320), data.DisplayRect(Key(0, 0, 0, 0, 0.5f, 0.5f, TextAnchor.MiddleCenter), screen));
		// anchored: the position is in the layout's design pixels (480x320 here), the size follows the screen
		Assert.Equal(new Rect(240, 160, 240, 160), data.DisplayRect(Key(0, 0, 0.5f, 0.5f, 0.25f, 0.25f, TextAnchor.UpperLeft, true), screen));

		var a = new Rect(0, 0, 10, 10);
		var b = new Rect(100, 0, 10, 10);
		var c = new Rect(100, 100, 30, 30);
		// Lerp runs along the three rects as a path, so 0.75 is halfway from b to c: x 100, y 50,
		// size 20.
		Assert.Equal(new Rect(100, 50, 20, 20), RectMath.Lerp(0.75f, a, b, c));
		Assert.Equal(c, RectMath.Lerp(1f, a, b, c));
		// Without the flag, TransformBy scales by the frame's size: 1 x 10, 2 x 20, 2 x 10 and 2 x
		// 20.
		Assert.Equal(new Rect(10, 40, 20, 40), new Rect(1, 2, 2, 2).TransformBy(new Rect(0, 0, 10, 20), false));
		Assert.Equal(new Rect(1, 2, 2, 2), new Rect(10, 40, 20, 40).InverseTransformBy(new Rect(0, 0, 10, 20), false));
		// With the flag set, InverseTransformBy undoes TransformBy.
		Assert.Equal(new Rect(1, 2, 2, 2), new Rect(1, 2, 2, 2).TransformBy(new Rect(10, 20, 10, 20), true).InverseTransformBy(new Rect(10, 20, 10, 20), true));
	}

	[Fact]
	public void KeyframeTypesBlendByWeightAndOnlyIdleIsSettled()
	{
		var screen = new Rect(0, 0, 100, 100);
		var idleOnly = new LayoutAnimationState();
		idleOnly.InitAnimations(screen, Item(true, Key(PageLayout.KeyframeType.Idle, 0, 0.5f, 0.5f, 0.1f, 0.1f)));
		// A layout with only an Idle keyframe is settled at once, at 0.5 x 100 = 50.
		idleOnly.Update(0);
		Assert.Equal(PageLayout.KeyframeType.Idle, idleOnly.current_type);
		Assert.Equal(new Rect(50, 50, 10, 10), idleOnly.Rect);

		var state = new LayoutAnimationState();
		state.InitAnimations(screen, Item(true,
			Key(PageLayout.KeyframeType.Initial, 0, 0, 0, 0.2f, 0.2f), Key(PageLayout.KeyframeType.Initial, 1, 0.4f, 0, 0.2f, 0.2f),
			Key(PageLayout.KeyframeType.Idle, 0, 0.8f, 0.8f, 0.2f, 0.2f)));
		Assert.Equal(PageLayout.KeyframeType.Initial, state.current_type);
		// A layout that starts in Initial is not enabled yet.
		Assert.False(state.Enabled);
		state.SetTime(PageLayout.KeyframeType.Initial, 1);
		state.Update(0);
		// At time 1 of Initial the rect sits at its second key: 0.4 x 100 = 40.
		Assert.Equal(new Rect(40, 0, 20, 20), state.Rect);

		state.SetWeight(PageLayout.KeyframeType.Initial, 0.2f);
		state.SetWeight(PageLayout.KeyframeType.Idle, 0.2f);
		state.Update(0);
		// Equal weights average the two types: x = (40 + 80) / 2 = 60 and y = (0 + 80) / 2 = 40.
		Assert.Equal(new Rect(60, 40, 20, 20), state.Rect);

		Assert.True(state.Blend(PageLayout.KeyframeType.Idle, 1).MoveNext());
		// While a blend runs, no single type is current.
		Assert.Null(state.current_type);
		var blend = state.Blend(PageLayout.KeyframeType.Idle, 0);
		while (blend.MoveNext()) { }
		Assert.Equal(PageLayout.KeyframeType.Idle, state.current_type);
		// A finished blend leaves Idle current and Initial at weight 0.
		Assert.Equal(0f, state.GetWeight(PageLayout.KeyframeType.Initial));
		state.Update(0);
		Assert.Equal(new Rect(80, 80, 20, 20), state.Rect);

		var outro = state.AnimateOut();
		while (outro.MoveNext()) { }
		state.Update(0);
		// After AnimateOut, with no Final keyframe given, the rect is parked off screen at -1000,
		// -1000 with no size.
		Assert.Equal(new Rect(-1000, -1000, 0, 0), state.Rect);
		Assert.Equal(PageLayout.KeyframeType.Final, state.current_type);
	}

	static Rect Round(Rect r)
	{
		// Rounds each field so float error in animated rects does not break the equality checks.
		return new Rect(Mathf.Round(r.x), Mathf.Round(r.y), Mathf.Round(r.width), Mathf.Round(r.height));
	}
}
