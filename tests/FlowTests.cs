/*
 * Drives the game end to end: title intro timing, the start, pause and victory menus, level
 * loading and wrapping, music, fades and letterbox, time dilation, the level timer and the stats
 * reports. Most tests begin with Title or Level1. Both load scene 0 and accept the licence. Level1
 * also waits for a playthrough id and then plays into level 1. The constructor starts a stats
 * server on a port the OS chose, points STATS_URL at it and resets MainController's statics.
 * Dispose undoes this. Request and Requests read what that server received, so tests can check
 * each report's exact path and query.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The level flow from the title scene (example scenes), with the stats server stand-in on a free port.
public class FlowTests : GameTest, IDisposable
{
	readonly StatsServer server;
	/// <summary>
	/// Field initializers run before the constructor body, so this holds STATS_URL as it was before
	/// the test; Dispose puts it back.
	/// </summary>
	readonly string url = Environment.GetEnvironmentVariable("STATS_URL");

	public FlowTests()
	{
		// Binding to port 0 lets the OS choose a free port; the listener is stopped at once so the
		// stats server can bind that port itself.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server = StatsServer.Start(port);
		// Points the stats address at the local server, so the requests the tests check reach it.
		Environment.SetEnvironmentVariable("STATS_URL", server.BaseUrl);
		// The game's statics outlive the engine's reset: back to how a run starts.
		foreach (string f in new[] { "fading", "fadeMusicActive", "pauseVisible", "completed", "showCallToAction", "showRespawn" })
			typeof(MainController).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		// "-1" means no playthrough id yet. Level1 waits for it to change, so an id left over from
		// an earlier test would let it go on too soon.
		MainController.playthroughId = "-1";
		// Tests expect exactly 1 total death after a single death, so the count must start at 0.
		MainController.totalDeaths = 0;
		Scenes.Register();
	}

	/// <summary>
	/// Listing IDisposable again on this class maps the interface to this method, so the runner's
	/// Dispose call lands here. `new` hides the base method, which is then called last.
	/// </summary>
	public new void Dispose()
	{
		server.Stop();
		Environment.SetEnvironmentVariable("STATS_URL", url);
		base.Dispose();
	}

	static GameObject Find(string name) { return GameObject.Find(name); }
	static GameObject Knight() { return GameObject.FindWithTag("Player"); }
	static MainController Main() { return MainController.GetInstance(); }
	static AudioSource Music() { return Main().audio; }
	/// <summary>
	/// Sends OnClick straight to the named object instead of clicking the screen, then runs a frame
	/// so the result shows. A missing object throws on null.
	/// </summary>
	static void Click(string button) { Find(button).SendMessage("OnClick"); Host.Frame(); }
	static GUI.Drawn[] Drawn(string text) { return GUI.drawn.Where(d => d.text == text).ToArray(); }
	/// <summary>
	/// The letterbox's top bar is the first drawn item with empty text at y 0; First throws if none
	/// was drawn.
	/// </summary>
	static float TopBar() { return GUI.drawn.First(d => d.text == "" && d.rect.y == 0).rect.height; }

	// Runs frames until the condition holds (at most the given seconds) and gives the game time then.
	static float Until(Func<bool> condition, float seconds = 12)
	{
		// The deadline is in game time, so a lowered timeScale stretches it. The assert fails the
		// test if the condition never held. For example, Until(c, 2) called at Time.time 4 runs
		// frames until 6 at most.
		for (float end = Time.time + seconds; !condition() && Time.time < end; ) Host.Frame();
		Assert.True(condition());
		return Time.time;
	}

	// The title scene with its licence accepted at the Accept button; gives the time the intro starts.
	static float Title()
	{
		Host.LoadScene(0);
		Host.Frames(2);
		Host.Click(new Vector2(810, 575));
		Host.Frame();
		// Intro timings in the tests are measured from this time, taken after the click's frame.
		return Time.time;
	}

	// From the title's start menu, once the playthrough id came, into level 1 until the knight is in.
	static void Level1()
	{
		Title();
		// The playthrough id arrives in real time, so this uses Wait rather than Until before
		// pressing Return.
		Wait(() => MainController.playthroughId != "-1");
		Host.Tap(KeyCode.Return);
		Host.Frame();
		Click("Play");
		// 0.6 s lets level 1 load and the knight appear; the level timer counts from the Play
		// click.
		Host.RunFor(0.6f);
	}

	// WWW answers in real time: frames run with short sleeps until the condition holds (at most 2 s).
	static void Wait(Func<bool> condition)
	{
		for (int i = 0; i < 400 && !condition(); i++) {
			Host.Frame();
			Thread.Sleep(5);
		}
	}

	/// <summary>
	/// Takes a filtered array under a lock on the list, so requests recorded later don't change the
	/// result.
	/// </summary>
	string[] Requests(string page) { lock (server.requests) return server.requests.Where(r => r.StartsWith("/" + page)).ToArray(); }
	/// <summary>
	/// n is 1-based: Request("levelTimer.php", 2) waits for the second such request. If it never
	/// comes within Wait's bound, ElementAtOrDefault gives null and the caller's assert fails.
	/// </summary>
	string Request(string page, int n = 1) { Wait(() => Requests(page).Length >= n); return Requests(page).ElementAtOrDefault(n - 1); }

	[Fact]
	public void TitleIntroRunsItsTimelineThenShowsTheStartMenu()
	{
		float start = Title();
		Assert.True(Find("Knight 1").GetComponent<Animator>().GetBool("Started") && Find("Knight 2").GetComponent<Animator>().GetBool("Started"));
		// Intro events measured from the licence click: the corpse at about 1 s, the flame at
		// about 5.8 s, the dust puff at about 8.9 s and the start menu just after. Ranges are a
		// few hundredths wide, so a change to the frame step can break them.
		Assert.InRange(Until(() => Find("Knight Corpse(Clone)")) - start, 0.99f, 1.05f);
		Assert.InRange(Until(() => Find("Flame(Clone)")) - start, 5.79f, 5.85f);
		Assert.Null(Find("Start Menu"));
		Assert.Equal(Vector3.one, Find("Title Text").transform.localScale);
		Assert.InRange(Until(() => Find("Dust Puff(Clone)")) - start, 8.84f, 8.92f);
		// By the dust puff the camera has left its start position and the title text has started
		// to grow.
		Assert.NotEqual(new Vector3(0, 3, -15), Camera.main.transform.position);
		Assert.True(Find("Title Text").transform.localScale.x > 1);
		Assert.InRange(Until(() => Find("Start Menu")) - start, 8.89f, 8.96f);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(MainController)));
	}

	[Fact]
	public void AnyKeyShowsTheStartMenuAtOnceWithTheTrailerPlayingAndPauseIsOffInTheTitle()
	{
		Host.LoadScene(0);
		// Before the licence is accepted, a key does nothing.
		Host.Tap(KeyCode.Return);
		Host.Frame();
		Assert.Null(Find("Start Menu"));
		Host.Click(new Vector2(810, 575));
		Host.Frames(3);
		// After acceptance any key, here P, skips the intro at once: no corpse, trailer playing. P
		// does not pause in the title, so timeScale stays 1.
		Host.Tap(KeyCode.P);
		Host.Frame();
		Assert.NotNull(Find("Start Menu"));
		Assert.Null(Find("Pause Menu"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Find("Knight Corpse(Clone)"));
		Assert.True(Music().isPlaying && Music().clip.name == "LGOTrackTrailer");
		Click("Play");
		Host.RunFor(0.6f);
		// The timer started at Play, so 0.6 s later it reads 0.5 to 0.7.
		Assert.InRange(MainController.timeSpentInLevel, 0.5f, 0.7f);
		Host.Tap(KeyCode.P);
		Host.Frame();
		Assert.NotNull(Find("Pause Menu"));
		Assert.DoesNotContain(Host.log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void LevelButtonsLoadAndWrapAndTheKnightCarriesOn()
	{
		Level1();
		Assert.Equal(1, Application.loadedLevel);
		// Kept so the test can show that Restart keeps the same knight identity.
		KnightComponents parts = ((KnightController)Knight().GetComponent(typeof(KnightController))).GetKnightParts();
		Knight().SendMessage("OnDeath");
		Host.Tap(KeyCode.P);
		Click("Restart");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Same(parts, ((KnightController)Knight().GetComponent(typeof(KnightController))).GetKnightParts());
		// Restart resets the level's death count and timer and unpauses the game; totalDeaths
		// keeps the death.
		Assert.Equal(0, MainController.deathsInLevel);
		Assert.True(MainController.timeSpentInLevel < 0.05f);
		Assert.Equal(1, MainController.totalDeaths);
		Assert.Equal(1f, Time.timeScale);
		// Level indices wrap. One past the last scene goes to the title (0), with the trailer
		// music and still one MainController. -1 goes to the last scene, 3 here.
		MainController.GoToLevel(Application.levelCount);
		Host.Frame();
		Assert.Equal(0, Application.loadedLevel);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(MainController)));
		Assert.Equal("LGOTrackTrailer", Music().clip.name);
		MainController.GoToLevel(-1);
		Host.RunFor(0.6f);
		Assert.Equal(3, Application.loadedLevel);
		// Escape pauses as P does.
		Host.Tap(KeyCode.Escape);
		GameObject pause = Find("Pause Menu");
		Find("Main Menu").SendMessage("OnClick");
		Assert.False(pause.activeSelf);	// unpaused at once, before the title loads
		Host.Frame();
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void PauseKeyPausesAndTheResumeButtonResumes()
	{
		Level1();
		var camera = (CameraScrolling)Camera.main.GetComponent(typeof(CameraScrolling));
		// Pause sets timeScale to 0 and locks the camera, so holding RightArrow for 10 frames
		// leaves the knight at x 0. After Resume the same held key moves him past 0.5.
		Host.Tap(KeyCode.P);
		Host.Frame();
		Assert.NotNull(Find("Pause Menu"));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(camera.lockCamera);
		Host.Press(KeyCode.RightArrow);
		Host.Frames(10);
		Assert.Equal(0f, Knight().transform.position.x, 3);
		Click("Resume");
		Host.Frame();
		Assert.Null(Find("Pause Menu"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(camera.lockCamera);
		Host.Frames(10);
		Assert.True(Knight().transform.position.x > 0.5f);
	}

	[Fact]
	public void TrailerFadesIntoLevelMusicAndAnotherTrackFollowsTheEnd()
	{
		Level1();
		Assert.Equal("LGOTrackTrailer", Music().clip.name);
		// Level music replaces the trailer within 2 s. Level tracks play once at volume 0.4. When
		// one ends, here 5 to 5.1 s later, the other level track follows.
		Until(() => Music().clip.name != "LGOTrackTrailer", 2);
		string first = Music().clip.name;
		float start = Time.time;
		Assert.Contains(first, new[] { "LGOTrackGoodLevel", "LGOTrackSoft" });
		Assert.True(Music().isPlaying && !Music().loop);
		Assert.Equal(0.4f, Music().volume);
		Assert.InRange(Until(() => Music().clip.name != first, 6) - start, 5f, 5.1f);
		Assert.Contains(Music().clip.name, new[] { "LGOTrackGoodLevel", "LGOTrackSoft" });
	}

	[Fact]
	public void FadeLetterboxAndRespawnMessageAreDrawn()
	{
		Title();
		// The full-screen fade is opaque right after the licence click and fully clear 0.8 s
		// later.
		Assert.Equal(1f, GUI.drawn.Last(d => d.rect.height == Screen.height).alpha);
		Host.RunFor(0.8f);
		Assert.Equal(0f, GUI.drawn.Last(d => d.rect.height == Screen.height).alpha);
		Host.Tap(KeyCode.Return);
		Host.Frame();
		Click("Play");
		// Right after Play the letterbox has no height. Within a second it grows to between 100
		// and a sixth of the screen height, then retracts below 1 px within 3 s.
		Assert.Equal(0f, TopBar());
		Until(() => TopBar() > 0, 1);
		Assert.InRange(TopBar(), 100f, Screen.height / 6f);
		Host.RunFor(3);
		Assert.InRange(TopBar(), 0f, 1f);
		Assert.Empty(Drawn("Jump to Respawn"));
		// OnDeath shows the respawn prompt once and Space clears it. OnDeathPermanent brings the
		// bars back to just under a sixth of the height.
		Knight().SendMessage("OnDeath");
		Host.Frame();
		Assert.Single(Drawn("Jump to Respawn"));
		Host.Tap(KeyCode.Space);
		Assert.Empty(Drawn("Jump to Respawn"));
		Knight().SendMessage("OnDeathPermanent");
		Host.RunFor(3);
		Assert.InRange(TopBar(), Screen.height / 6f - 1, Screen.height / 6f);
	}

	[Fact]
	public void DilateTimeFollowsItsCurveInRealTime()
	{
		// DilateTime runs on a bare MainController and a camera with a Zoom clip, outside any
		// scene.
		var camera = new GameObject("Camera");
		var clip = ((Animation)camera.AddComponent(typeof(Animation)))["Zoom"];
		var runner = (MainController)new GameObject("Main Controller").AddComponent(typeof(MainController));
		runner.enabled = false;
		// The curve goes from 1 to 0.2 over a second of real time. At 0.5 s, timeScale is 1 − 0.8
		// × 0.5 = 0.6 and the Zoom clip is at 0.5, following real time. Game time has advanced by
		// the curve's area, 0.5 − 0.4 × 0.25 = 0.4. After the end the scale stays at 0.2.
		runner.StartCoroutine(MainController.DilateTime(1, AnimationCurve.Linear(0, 1, 1, 0.2f), camera));
		Host.RunFor(0.5f);
		Assert.InRange(Time.timeScale, 0.58f, 0.62f);
		Assert.InRange(clip.time, 0.48f, 0.51f);
		Assert.InRange(Time.time, 0.3f, 0.45f);
		Host.RunFor(0.6f);
		Assert.Equal(0.2f, Time.timeScale, 5);
		Assert.InRange(clip.time, 0.98f, 1.01f);
	}

	[Fact]
	public void TimerAndDeathsCountInTheLevelWithItsPars()
	{
		Level1();
		// Level 1's pars are 5 deaths and 120 seconds.
		Assert.Equal(5, Main().currentDeathPar);
		Assert.Equal(120, Main().currentTimePar);
		Host.RunFor(1);
		// 0.6 s from Level1 plus 1 s here gives a timer of about 1.6.
		Assert.InRange(MainController.timeSpentInLevel, 1.6f, 1.64f);
		Host.Press(KeyCode.RightArrow);
		// Running right kills the knight within 2 s; the death counts both in the level and in
		// total.
		Until(() => MainController.deathsInLevel == 1, 2);
		Assert.Equal(1, MainController.totalDeaths);
		Host.Tap(KeyCode.P);
		// While paused the timer does not move.
		float paused = MainController.timeSpentInLevel;
		Host.RunFor(1);
		Assert.Equal(paused, MainController.timeSpentInLevel);
		// ConvertTimer gives zero-padded minutes:seconds.hundredths. 65.5 is 1 min 5.5 s, giving
		// 01:05.50; 720.25 is 12 min 0.25 s, giving 12:00.25.
		Assert.Equal("01:05.50", Main().ConvertTimer(65.5f));
		Assert.Equal("12:00.25", Main().ConvertTimer(720.25f));
	}

	[Fact]
	public void StatsReportsCarryThePlaythroughAndLevelTimerIds()
	{
		Level1();
		// The server hands out id 1 for the playthrough and the level timer; both ids come back in
		// later reports.
		Assert.Equal("/playthroughService.php?debug=False&build=4", Request("playthroughService.php"));
		Assert.Equal("/levelTimer.php?level=1&status=start&playthrough=1&buildId=4&levelName=Level1", Request("levelTimer.php"));
		Host.Press(KeyCode.RightArrow);
		Until(() => MainController.deathsInLevel == 1, 2);
		Host.Release(KeyCode.RightArrow);
		float x = Knight().transform.position.x;
		// The death x is written in float's default string form, so the prefix is built from the
		// knight's x read once the death was counted.
		Assert.StartsWith("/levelDeathLocation.php?level=1&deathx=" + x + "&deathy=", Request("levelDeathLocation.php"));
		Assert.EndsWith("&id=1", Request("levelDeathLocation.php"));
		Host.Tap(KeyCode.Space);
		Host.Frames(3);
		// Moving onto the exit finishes the level and sends the second levelTimer report, with
		// status finished and the timer id.
		Knight().transform.position = Find("Level Exit").transform.position;
		Assert.Equal("/levelTimer.php?level=1&status=finished&playthrough=1&levelTimerId=1&widget=False", Request("levelTimer.php", 2));
	}

	[Fact]
	public void MailingListRefusesBadEmailsAndPostsAGoodOne()
	{
		Level1();
		Request("levelTimer.php");
		Main().StartCoroutine(MainController.DisplayCallToAction());
		Host.Frame();
		Assert.Single(Drawn("We promise not to spam!"));
		Assert.Empty(Drawn("Names are optional, but we kinda need an email"));
		// Clicking the form with the email empty shows the hint that an email is needed.
		Host.Click(new Vector2(Screen.width / 2 - 300 + 10, Screen.height / 5 + 170));
		Assert.Single(Drawn("Names are optional, but we kinda need an email"));
		// An address with no at sign, nothing after the last dot, or no dot after the at sign is
		// refused with no request. Only the good one is posted, with @ encoded as %40, and the
		// form then closes.
		foreach (string bad in new[] { "ann.example.com", "ann@example.", "ann@example" })
			Main().StartCoroutine(Main().SendCallToActionData("Ann", "Lee", bad));
		Main().StartCoroutine(Main().SendCallToActionData("Ann", "Lee", "ann@mail.example.com"));
		Assert.Equal("/addToMailingList.php firstName=Ann&lastName=Lee&email=ann%40mail.example.com&buildId=4&playthroughId=1", Request("addToMailingList.php"));
		Wait(() => Drawn("We promise not to spam!").Length == 0);
		Assert.Empty(Drawn("We promise not to spam!"));
		Assert.Single(Requests("addToMailingList.php"));
	}

	[Fact]
	public void ReachingTheExitCompletesTheLevelAndTheLastLevelEndsTheGame()
	{
		Level1();
		Knight().transform.position = Find("Level Exit").transform.position;
		// Two frames let the exit be detected and the victory menu appear.
		Host.Frames(2);
		Assert.NotNull(Find("Victory Menu"));
		// On the victory menu the timer is frozen and the par banner grows past 1.9 times its
		// size; Next Level loads scene 2.
		float time = MainController.timeSpentInLevel;
		Host.RunFor(2);
		Assert.Equal(time, MainController.timeSpentInLevel);
		Assert.True(Find("Par Banner").transform.localScale.x > 1.9f);
		Click("Next Level");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Null(Find("Victory Menu"));
		// In level 3, the last, running right past x 9.5 reaches its end. The title loads 0.4 to
		// 0.6 s later, with no victory menu.
		MainController.GoToLevel(3);
		Host.RunFor(0.6f);
		Host.Press(KeyCode.RightArrow);
		float reached = Until(() => Knight().transform.position.x > 9.5f, 3);
		Assert.InRange(Until(() => Application.loadedLevel == 0, 1) - reached, 0.4f, 0.6f);
		Assert.Null(Find("Victory Menu"));
	}
}
