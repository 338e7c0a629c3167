/*
 * Tests the title scene's options tabs, control rebinding, video and audio settings, level-select
 * and quit buttons, and the screenshot key. Objects are found by name and sent OnClick,
 * OnSelectionChange or OnSliderChange directly, then the test checks which objects exist, keyboard
 * navigation links, bindings, screen and audio state and files on disk. Each test starts from
 * Title, which leaves the start menu showing.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The options, controls, video and audio menus of the title scene, its quit and level-select buttons
// and the screenshot key, driven by the messages the UI package sends.
public class MenuTests : GameTest
{
	// The title scene with the licence accepted at its Accept button and the start menu brought up by a key.
	static void Title()
	{
		Scenes.Register();
		Host.LoadScene(0);
		Host.Frames(2);
		Host.Click(new Vector2(810, 575));
		// Return, once the licence is accepted, brings up the start menu.
		Host.Tap(KeyCode.Return);
		Host.Frames(2);
	}

	static GameObject Find(string name) { return GameObject.Find(name); }
	/// <summary>
	/// A frame after OnClick lets menu swaps take effect before the next Find.
	/// </summary>
	static void Click(string name) { Find(name).SendMessage("OnClick"); Host.Frame(); }
	static UIButtonKeys Keys(Transform t) { return (UIButtonKeys)t.GetComponent(typeof(UIButtonKeys)); }
	static UIButtonKeys Keys(string name) { return Keys(Find(name).transform); }
	static UILabel Label(Transform t) { return (UILabel)t.GetComponent(typeof(UILabel)); }
	static UIPopupList Popup(string name) { return (UIPopupList)Find(name).GetComponent(typeof(UIPopupList)); }

	[Fact]
	public void OptionsSwapMenusAndTabsSetTheReturnButtonsNavigation()
	{
		Title();
		Click("Options");
		Assert.Null(Find("Play"));
		UIButtonKeys back = Keys("Return");
		// Each tab replaces the previous panel and disables its own button. The Return button's up
		// link goes to the tab's last control; its left link goes to Defaults only on Controls.
		Click("Video");
		Assert.Null(Find("Defaults"));
		Assert.False(((UIImageButton)Find("Video").GetComponent(typeof(UIImageButton))).isEnabled);
		Assert.Same(Keys("Fullscreen"), back.selectOnUp);
		Click("Audio");
		Assert.Null(Find("Fullscreen"));
		Assert.Same(Keys("Volume"), back.selectOnUp);
		Assert.Null(back.selectOnLeft);
		Click("Controls");
		Assert.Same(Keys(Find("005 Pause").transform.Find("Secondary")), back.selectOnUp);
		Assert.Same(Keys("Defaults"), back.selectOnLeft);
		Click("Return");
		Assert.NotNull(Find("Play"));
		Assert.Null(Find("Controls"));
	}

	[Fact]
	public void ControlRowsFollowCInputAndLinkUpAndDown()
	{
		Title();
		Click("Options");
		Click("Controls");
		// Rows are named with a three-digit index, from 000 Left to 005 Pause, with no Accept row.
		// Each row shows the action's label and its primary and secondary key names. Up and down
		// links run down each column, with the Controls tab above the first row.
		Transform left = Find("000 Left").transform, right = Find("001 Right").transform;
		Assert.NotNull(Find("005 Pause"));
		Assert.Null(Find("006 Accept"));
		Assert.Equal("Right", Label(right.Find("Label")).text);
		Assert.Equal("D", Label(right.Find("Primary")).text);
		Assert.Equal("RightArrow", Label(right.Find("Secondary")).text);
		Assert.Same(Keys("Controls"), Keys(left.Find("Secondary")).selectOnUp);
		Assert.Same(Keys(left.Find("Primary")), Keys("Controls").selectOnDown);
		Assert.Same(Keys(right.Find("Secondary")), Keys(left.Find("Secondary")).selectOnDown);
		Assert.Same(Keys(left.Find("Primary")), Keys(right.Find("Primary")).selectOnUp);
	}

	[Fact]
	public void NextKeyAfterSetKeyClickBecomesTheBindingAndDefaultsComeBack()
	{
		Title();
		Click("Options");
		Click("Controls");
		Transform primary = Find("004 Jump").transform.Find("Primary");
		// Clicking a key cell shows "..." until the next key, which becomes the binding and works
		// at once. Defaults puts Jump back to Space in both the label and the binding.
		primary.SendMessage("OnClick");
		Assert.Equal("...", Label(primary).text);
		Host.Tap(KeyCode.X);
		Host.Frame();
		Assert.Equal("X", Label(primary).text);
		Host.Press(KeyCode.X);
		Assert.True(cInput.GetButton("Jump"));
		Host.Release(KeyCode.X);
		Click("Defaults");
		Assert.Equal("Space", Label(primary).text);
		Assert.Equal("Space", cInput.GetText("Jump", 1));
	}

	[Fact]
	public void SecondaryKeyTakesMouseButtonsButNotJoystickButtons()
	{
		Title();
		Click("Options");
		Click("Controls");
		Transform secondary = Find("004 Jump").transform.Find("Secondary");
		secondary.SendMessage("OnClick");
		// A joystick button is ignored and the cell keeps waiting. A mouse button is taken as the
		// second binding, and the first stays Space.
		Host.Tap(KeyCode.JoystickButton0);
		Host.Frame();
		Assert.Equal("...", Label(secondary).text);
		Host.Tap(KeyCode.Mouse1);
		Host.Frame();
		Assert.Equal("Mouse1", Label(secondary).text);
		Assert.Equal("Mouse1", cInput.GetText("Jump", 2));
		Assert.Equal("Space", cInput.GetText("Jump", 1));
	}

	[Fact]
	public void VideoTabListsResolutionsAndSetsSizeFullscreenAndQuality()
	{
		Title();
		// The resolution is set before the tab opens; the list is expected to end with it,
		// selected.
		Screen.SetResolution(1920, 1080, false);
		Click("Options");
		Click("Video");
		UIPopupList sizes = Popup("Resolution"), levels = Popup("Quality");
		Assert.Equal(new[] { "800x600", "1024x768", "1280x720", "1920x1080" }, sizes.items);
		Assert.Equal("1920x1080", sizes.selection);
		// Fullscreen stays on across a resolution change. Choosing Fastest from the quality list
		// sets level 0.
		Click("Fullscreen");
		Assert.True(Screen.fullScreen);
		Find("Resolution").SendMessage("OnSelectionChange", "1280x720");
		Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
		Assert.True(Screen.fullScreen);
		Assert.Equal(QualitySettings.names, levels.items);
		Assert.Equal(QualitySettings.names[QualitySettings.GetQualityLevel()], levels.selection);
		Find("Quality").SendMessage("OnSelectionChange", "Fastest");
		Assert.Equal(0, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void VolumeSliderSetsListenerAndEffectsVolume()
	{
		Title();
		Click("Options");
		Click("Audio");
		Find("Volume").SendMessage("OnSliderChange", 0.25f);
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.Equal(0.25f, SoundUtilities.volume);
		// SoundUtilities.volume is static, so it is set back to 1 for later tests.
		SoundUtilities.volume = 1f;
	}

	[Fact]
	public void LevelSelectPrintsItsLineAndQuitQuits()
	{
		Title();
		Click("Level Select");
		Assert.Contains(Host.log, l => l.Contains("level select stub"));
		Assert.False(Host.quitRequested);
		Click("Quit");
		Assert.True(Host.quitRequested);
	}

	[Fact]
	public void F9WritesNumberedScreenshotsSkippingTakenNames()
	{
		// A temporary folder becomes the working directory, so screenshots land there. The finally
		// block restores the directory and deletes the folder even when an assert fails.
		string old = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory().FullName;
		Directory.SetCurrentDirectory(dir);
		try {
			// screenshot2.png already exists, so the second F9 must skip to screenshot3 without
			// overwriting it.
			File.WriteAllText("screenshot2.png", "taken");
			Title();
			Host.Tap(KeyCode.F9);
			Assert.True(File.Exists("screenshot1.png"));
			Host.Tap(KeyCode.F9);
			Assert.Equal("taken", File.ReadAllText("screenshot2.png"));
			byte[] png = File.ReadAllBytes("screenshot3.png");
			// A PNG stores its width big-endian in bytes 16 to 19; the low two bytes suffice under
			// 65536. For example, 1920 is 0x0780, giving 7 << 8 | 128.
			Assert.Equal(Screen.width, (png[18] << 8) | png[19]);
		} finally {
			Directory.SetCurrentDirectory(old);
			Directory.Delete(dir, true);
		}
	}
}
