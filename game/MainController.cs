/*
 * Runs game flow across scenes: pausing, level loading, per-level time and death counts,
 * full-screen fades and letterbox bars, background music, and an in-game mailing list form. Most
 * state is static, so static calls from elsewhere (GoToLevel, LevelComplete, SwapPause, the fades)
 * act on shared values, and GetInstance finds the one component when static code needs to start a
 * coroutine. Start builds the black texture used by both overlays, binds default keys through
 * cInput and requests a playthrough id that later level-timer requests send. Each frame Update
 * handles music, pause input and the level timer, while OnGUI draws the overlays from alpha and
 * the letterbox state.
 */
using UnityEngine;
using System.Collections;

#pragma warning disable 414
/// <summary>
/// Kept alive across scene loads by Awake, so its AudioSource keeps playing music between levels.
/// </summary>
[System.Serializable]
public class MainController : MonoBehaviour
{
	/// <summary>
	/// Toggled by AllowPause; GoToLevel sets it back to true on every load.
	/// </summary>
	static bool pauseAllowed = true;
	static bool timerRunning = true;
	static SoundUtilities sound;
	public static int totalDeaths;
	public static int deathsInLevel;
	/// <summary>
	/// Grows by Time.deltaTime, so it stops while timeScale is 0 during pause, and GoToLevel resets
	/// it to 0.
	/// </summary>
	public static float timeSpentInLevel;
	/// <summary>
	/// Stays "-1" in debug mode or when the playthrough request fails; the level timer requests
	/// send it as is.
	/// </summary>
	public static string playthroughId = "-1";
	public static float buildId = 4.0f;
	/// <summary>
	/// Filled by StartLevel from the service reply and sent back by LevelComplete to close that
	/// timer.
	/// </summary>
	static string levelTimerId = "-1";
	public static bool widgetCaptured;
	static bool hasFocus = true;
	static bool pauseVisible = false;
	static bool completed = false;
	static bool showVictoryMenu = false;
	static bool showLetterBox = false;
	static bool showRespawn = false;
	static bool showCallToAction = false;
	static CameraScrolling scroll;
	static Texture2D fadeOutTexture;
	/// <summary>
	/// Opacity of the black full-screen overlay drawn by Fade; starting at 1 keeps the screen black
	/// until FadeIn runs.
	/// </summary>
	static float alpha = 1.0f;
	/// <summary>
	/// While true, MenuSelection returns the index it was given unchanged.
	/// </summary>
	bool axisInUse = false;
	string[] menuOptions = null;
	static int selectedIndex = 0;
	int creditsLevel;
	public int currentDeathPar;
	public int currentTimePar;
	bool songStarted = false;
	
	static MainController instance;
    /// <summary>
    /// Caches the first MainController found; after the cached one is destroyed it searches again,
    /// and if none exists it logs an error and returns null.
    /// </summary>
    public static MainController GetInstance()
	{
		if(!instance)
		{
			instance =  GameObject.FindObjectOfType(typeof(MainController)) as MainController;
			if(!instance)
				Debug.LogError("There needs to be one active MainController script on a GameObject in your scene.");
		}
		return instance;
	}
	
	static Transform transformObj;
	public static GUISkin skin;
	
	public static GUISkin configSkin;
	public static int HIDDEN_BUTTONS;
	
	public static void DisplayRespawnMessage(bool show) { showRespawn = show; }
	
	// Use this for initialization
	public virtual void Start () {
		
		// A single-texel texture, stretched over the screen by Fade and LetterBox and tinted
		// through GUI.color.
		fadeOutTexture = new Texture2D (1, 1);
		fadeOutTexture.SetPixel (1, 1, Color.black);
		fadeOutTexture.Apply();
		
		StartCoroutine(SetPlaythroughId());
		// The last scene in the build; OnGUI starts GameComplete only when a completed level is
		// this one.
		creditsLevel = Application.levelCount - 1;
		
		SetDefaultButtons();
	}
	
	public virtual void SetDefaultButtons()
	{
		cGUI.cSkin = configSkin;
		
		// Lets Space serve both Jump and Accept, and Escape both Pause and Cancel.
		cInput.allowDuplicates = true;
		cInput.SetKey("Left", "A", "LeftArrow");
		cInput.SetKey("Right", "D", "RightArrow");
		cInput.SetKey("Up", "W", "UpArrow");
		cInput.SetKey("Down", "S", "DownArrow");
		cInput.SetKey("Jump", "Space", "Z");
		cInput.SetKey("Pause", "P", "Escape");
		cInput.SetKey("Accept", "Space", "Return");
		cInput.SetKey("Cancel", "Backspace", "Escape");
		
		cInput.SetKey("ControllerLeft", "Joy1 Axis 1-");
		cInput.SetKey("ControllerRight", "Joy1 Axis 1+");
		cInput.SetKey("ControllerUp", "Joy1 Axis 2-");
		cInput.SetKey("ControllerDown", "Joy1 Axis 2+");
		cInput.SetKey("ControllerJump", "JoystickButton0");
		cInput.SetKey("ControllerPause", "JoystickButton7");
		cInput.SetKey("ControllerAccept", "JoystickButton0");
		cInput.SetKey("ControllerCancel", "JoystickButton1");
		
		// Each axis is built from a negative key then a positive key, so Down and Left give
		// negative values.
		cInput.SetAxis("ControllerHorizontal", "ControllerLeft", "ControllerRight");
		cInput.SetAxis("ControllerVertical", "ControllerDown", "ControllerUp");
		
		cInput.SetAxis("Horizontal", "Left", "Right");
		cInput.SetAxis("Vertical", "Down", "Up");
		
		HIDDEN_BUTTONS = 10;
	}
	
	public virtual IEnumerator SetPlaythroughId()
	{
		// Debug runs skip the request, so playthroughId stays "-1".
		if(Util.InDebugMode())
			yield break;
		
		string url = Util.GetURL("playthroughService.php?debug=" + Util.InDebugMode() + "&build=" + buildId);
		
		WWW www = new WWW(url);
		yield return www;
		// Only a successful reply replaces the id; on error the default remains.
		if(string.IsNullOrEmpty(www.error))
			playthroughId = www.text;
	}
	
	public virtual void Awake () {
		DontDestroyOnLoad(this);
		// Cached for SwapPause, which fetches it again if the camera was replaced by a scene load.
		scroll = Camera.main.GetComponent(typeof(CameraScrolling)) as CameraScrolling;
		sound = SoundUtilities.GetInstance();
		transformObj = transform;
		if(!Util.InDebugMode() && Application.loadedLevel != 0)
			Screen.showCursor = false;
	}
	
	public virtual IEnumerator StartLevel()
	{
		if(Util.InDebugMode())
			yield break;
		
		if(Application.loadedLevel == 0)
			yield break;
		
		string url = Util.GetURL("levelTimer.php?level=" + Application.loadedLevel + "&status=start&playthrough=" + playthroughId + "&buildId=" + buildId + "&levelName=" + Application.loadedLevelName);
		WWW www = new WWW(url);
		yield return www;
		
		if(string.IsNullOrEmpty(www.error))
			levelTimerId = www.text;
	}
	
	public virtual void SetPars(int deaths, int time)
	{
		currentDeathPar = deaths;
		currentTimePar = time;
	}
	
	public virtual void OnApplicationFocus(bool focused)
	{
		hasFocus = focused;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// songStarted blocks starting another NextSong every frame during its 3 second wait, and a
		// track ends only while the window has focus.
		if(!transformObj.audio.isPlaying && !songStarted && hasFocus)
		{
			StartCoroutine(NextSong(Application.loadedLevel));
		}
		
		//Music hack to fade out trailer.
		if(transformObj.audio.clip.name == "LGOTrackTrailer" && Application.loadedLevel != 0 && !fadeMusicActive && timeSpentInLevel > 0.5f)
		{
			// Half a second into a level, replaces the looping intro track; fadeMusicActive keeps
			// a second fade from starting on later frames.
			StartCoroutine(StartRealMusic());
		}
		
		// While the cInput configuration GUI is open, pause input, the level timer and the debug
		// keys are all skipped.
		if(cGUI.showingAnyGUI) return;
		
		// Pausing needs a gameplay scene (not scene 0) unless in debug mode.
		if(pauseAllowed && cInput.GetButtonDown("Pause"))
			if(Application.loadedLevel != 0 || Util.InDebugMode())
				StartCoroutine(SwapPause());
		
		if(timerRunning)
			timeSpentInLevel += Time.deltaTime;
		
		if(Util.InDebugMode())
		{
			// Debug keys step through levels; GoToLevel wraps past the ends, so J on scene 0 loads
			// the last scene.
			if(Input.GetKeyDown(KeyCode.K))
				GoToLevel(Application.loadedLevel+1);
			if(Input.GetKeyDown(KeyCode.J))
				GoToLevel(Application.loadedLevel-1);
			if(Input.GetKeyDown(KeyCode.M))
				if(transformObj.audio.isPlaying) transformObj.audio.Stop ();
				else PlayMusic();	
			if(Input.GetKeyDown(KeyCode.N))
				cGUI.ToggleGUI();
			if(Input.GetKeyDown(KeyCode.L))
			{
				if(showLetterBox) 
					LetterBoxOut();
				else
					LetterBoxIn();
				showLetterBox = !showLetterBox;
			}
			if(Input.GetKeyDown(KeyCode.F))
				if(alpha == 0)
					StartCoroutine(FadeToBlack());
				else
					StartCoroutine(FadeIn());
			if (Input.GetKeyDown(KeyCode.C))
				showCallToAction = !showCallToAction;
		}
	}
	
	public virtual void OnGUI()
	{
		GUI.skin = skin;
		
		if (showRespawn) {
			// A 250 by 50 box, horizontally centred, with its centre at 80% of screen height.
			GUI.Box (new Rect (Screen.width/2-125, Screen.height * 0.8f - 25, 250, 50), "Jump to Respawn");
		}
		

		// Fade is drawn after the letterbox so a black fade also covers the bars.
		LetterBox ();
		Fade ();

		if (completed && Application.loadedLevel == creditsLevel) {
			// GameComplete clears completed before its first yield, so the later OnGUI calls in
			// the same frame do not start it again.
			StartCoroutine (GameComplete ());
		}

		if (showCallToAction) CallToAction ();
	}
	
	/// <summary>
	/// For t = 125.5, minutes is 2 giving "02", seconds format to "5.50" and gain a leading zero,
	/// giving "02:05.50"; minutes past 99 print in full.
	/// </summary>
	public virtual string ConvertTimer(float t)
	{
		int minutes = (int) (t/60);
		string mins = minutes <= 9 ? "0" + minutes : minutes.ToString();
		
		string secs = (t-(minutes*60)).ToString("F2");
		
		return mins + ":" + (secs.Length <= 4 ? "0" + secs : secs);
	}
	
	/// <summary>
	/// Toggles pause: flips the pause menu and cursor, swaps timeScale between 1 and 0, and toggles
	/// the camera lock one frame later after the yield.
	/// </summary>
	public static IEnumerator SwapPause() {
		if(!scroll)
			scroll = Camera.main.GetComponent(typeof(CameraScrolling)) as CameraScrolling;
		
		pauseVisible = !pauseVisible;
		GUIController.SetPause(pauseVisible);
		
		Screen.showCursor = !Screen.showCursor;
		// In debug mode the cursor stays visible whatever the toggle gave.
		if(Util.InDebugMode()) Screen.showCursor = true;
		
		Time.timeScale = 1.0f-Time.timeScale;
		
		yield return null;
		scroll.lockCamera = !scroll.lockCamera;
	}
	
	public static void GoToMainMenu()
	{
		// Unpauses first so the pause menu, cursor and camera lock are undone before scene 0
		// loads.
		if(pauseVisible) GetInstance().StartCoroutine(SwapPause());
		GoToLevel(0);
		Screen.showCursor = true;
	}
	
	public virtual void ShowDemoWatermark()
	{
		GUI.Box(new Rect(0,0,Screen.width, 40), "Life Goes On: Prototype " + buildId);
	}
	
	/// <summary>
	/// Rebuilt on every OnGUI call; the fields keep the typed text between frames, each field takes
	/// at most 225 characters, and menuOptions gets two entries for MenuSelection.
	/// </summary>
	public virtual void CallToAction()
	{
		menuOptions = new string[2];
		
		GUI.BeginGroup(new Rect(Screen.width/2-300, Screen.height/5,600, 400));
		
		GUI.Label(new Rect(0,0,600,30), "Want to hear from us when we've got more ways to kill knights?", "CenteredLabel");
		
		GUI.Label(new Rect(0,40,100,30), "First Name:");
		firstName = GUI.TextField(new Rect(125,40,425,30), firstName, 225);
		
		GUI.Label(new Rect(0,80,100,30), "Last Name:");
		lastName = GUI.TextField(new Rect(125,80,425,30), lastName, 225);
		
		GUI.Label(new Rect(0,120,100,30), "Email:");
		email = GUI.TextField(new Rect(125,120,425,30), email, 225);
		
		GUI.SetNextControlName("Submit");
		menuOptions[0] = "Submit";
		if(GUI.Button(new Rect(0,160,275,30), "Submit")) StartCoroutine(SendCallToActionData(firstName, lastName, email));
		
		GUI.SetNextControlName("Ignore");
		menuOptions[1] = "Ignore";
		if(GUI.Button(new Rect(300,160,275,30), "No Thanks")) showCallToAction = false;
		
		GUI.Label(new Rect(0,200,600,30), "We promise not to spam!", "CenteredLabel");
		GUI.Label(new Rect(0,240,600,30), "We're too busy building new deathtraps anyways...", "CenteredLabel");
		
		// Set by SendCallToActionData when the email check fails.
		if(emailInvalid)
			GUI.Label(new Rect(0,280,600,30), "Names are optional, but we kinda need an email", "CenteredLabel");
				
		GUI.EndGroup();
	}
	
	string firstName = string.Empty;
	string lastName = string.Empty;
	string email = "email@example.com";
	
	bool emailInvalid = false;
	
	/// <summary>
	/// A failed email check shows the message and sends nothing; otherwise posts the form and
	/// closes it after a successful reply.
	/// </summary>
	public virtual IEnumerator SendCallToActionData(string fn, string ln, string e)
	{
		if(!CheckEmailString(e))
		{
			emailInvalid = true;
			yield break;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("firstName", fn);
		form.AddField("lastName", ln);
		form.AddField("email", e);
		// buildId is cast to int, so 4.0 is sent as 4.
		form.AddField("buildId", (int)buildId);
		form.AddField("playthroughId", playthroughId);
		
		string url = Util.GetURL("addToMailingList.php");
		WWW www = new WWW(url, form);
		yield return www;
		
		// On a failed request the form stays open.
		if(string.IsNullOrEmpty(www.error))
			showCallToAction = false;
	}
	
	public virtual bool CheckEmailString(string input)
	{
		if(input == "email@example.com")
			return false;
		
		string[] firstSplit = input.Split(new char[] {'@'});
		
		if(firstSplit.Length == 2)
		{
			string[] lastSplit = firstSplit[1].Split(new char[] {'.'});
			
			if(lastSplit.Length < 2 || lastSplit[lastSplit.Length - 1].Length == 0)
				return false;
		}
		else
			return false;
			
		return true;
	}
	
	/// <summary>
	/// Hides the victory menu, waits half a second of scaled time, then returns to the main menu.
	/// </summary>
	public virtual IEnumerator GameComplete()
	{
		completed = false;
		
		showVictoryMenu = false;
		GUIController.SetVictoryMenu(showVictoryMenu);
		
		yield return new WaitForSeconds(0.5f);
		GoToMainMenu();
	}
	
	/// <summary>
	/// Wraps with Mathf.Repeat: with two options, up from 0 gives Repeat(-1, 2) = 1 and down from 1
	/// gives Repeat(2, 2) = 0.
	/// </summary>
	public virtual int MenuSelection(object menuItems, int selectedItem, object direction)
	{
		if(axisInUse)
			return selectedItem;
		
		if(menuOptions == null)
			return selectedItem;
		
		if(Equals(direction, "up"))
			selectedItem = (int)Mathf.Repeat(selectedItem-1, menuOptions.Length);
		if(Equals(direction, "down"))
			selectedItem = (int)Mathf.Repeat(selectedItem+1, menuOptions.Length);
			
		axisInUse = true;
		
		return selectedItem;	
	}
	
	static float letterBoxAmount;
	static float letterBoxVelocity;
	static float letterBoxTarget = 0;
	
	public virtual void LetterBox()
	{
		// SmoothDamp eases letterBoxAmount toward letterBoxTarget (0 hidden, 1 shown) with about
		// 0.75 s smoothing; letterBoxVelocity holds the damping velocity between frames.
		letterBoxAmount = Mathf.SmoothDamp (letterBoxAmount, letterBoxTarget, ref letterBoxVelocity, 0.75f);
		Mathf.Clamp01(letterBoxAmount);
		// Each bar reaches a sixth of the screen height at full amount, for example 120 px on a
		// 720 px screen.
		float scaled = letterBoxAmount*Screen.height/6;
		
		GUI.DrawTexture(new Rect(0, 0, Screen.width, scaled), fadeOutTexture);
		GUI.DrawTexture(new Rect(0, Screen.height - scaled, Screen.width, scaled), fadeOutTexture);
		
	}
	
	/// <summary>
	/// Snaps the bars fully shown, then eases them away; LetterBoxIn eases in from wherever they
	/// are.
	/// </summary>
	public static void LetterBoxOut() {
		letterBoxAmount = 1;
		letterBoxTarget = 0;
	}
	
	public static void LetterBoxIn() {
		letterBoxTarget = 1;
	}
	
	public static void LetterBoxVisible() {
		letterBoxAmount = 1;
		letterBoxTarget = 1;
	}
	
	public static void LetterBoxInvisible() {
		letterBoxAmount = 0;
		letterBoxTarget = 0;
	}
	
	public virtual void Fade()
	{
		Color tmpColor = GUI.color;
		tmpColor.a = alpha;
		GUI.color = tmpColor;
		
		// Draws the fade texture over the whole screen at the current alpha.
		GUI.depth = 10;
		GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), fadeOutTexture);
	}
	
	/// <summary>
	/// Lets only one fade run at a time: a fade asked for while another runs exits at once;
	/// GoToLevel clears it.
	/// </summary>
	static bool fading = false;
	public static IEnumerator FadeIn()
	{
		return FadeFunction(0.75f, 0);
	}
	
	public static IEnumerator FadeToBlack()
	{
		return FadeFunction(0.75f, 1);	
	}
	
	public static IEnumerator FadeFunction (float timeToFade, int fadeDir) {
		if(fading)
			yield break;
		
		
	  	// Real time is used so fades still run while timeScale is 0; if Time.time is still 0 while
	  	// real time has passed, the fade times from 0 with Time.time instead.
	  	bool useTime = (Time.time == 0 && Time.realtimeSinceStartup > 0);
	  	float startTime = useTime ? 0 : Time.realtimeSinceStartup;
	  	float timeToEnd = startTime + timeToFade;  // add fade time to current time to end, regardless of type
		fading = true;
		
		int startAlpha = 1 - fadeDir;
		
	  	while ((useTime ? Time.time : Time.realtimeSinceStartup) < timeToEnd) {
			// Lerp runs from 1 - fadeDir to fadeDir: FadeToBlack passes fadeDir 1, so alpha goes
			// 0 -> 1 over 0.75 s; FadeIn goes 1 -> 0.
			// i can overshoot 1 only after the loop test, so it stays in [0,1) here.
			float i = ((useTime ? Time.time : Time.realtimeSinceStartup) - startTime) / timeToFade;  // determine scaled value of fade based on type performance
			alpha = Mathf.Lerp (startAlpha, fadeDir, i);
			yield return null;  // wait until next frame
	  	}
	  	// The loop ends with alpha just short of its target, for example 0.97, which rounds to 1.
	  	alpha = Mathf.RoundToInt(alpha);
	  	fading = false;
	}
	
	/// <summary>
	/// Stops the timer, closes the form and shows the cursor; completed makes OnGUI finish the game
	/// when this is the credits level, and outside debug the finish is reported with the timer id
	/// and widget flag.
	/// </summary>
	public static IEnumerator LevelComplete()
	{
		completed = true;
		showVictoryMenu = false;
		timerRunning = false;
		showCallToAction = false;
		
		selectedIndex = 0;
		Screen.showCursor = true;
		GUIController.SetVictoryMenu(showVictoryMenu);
		
		if(Util.InDebugMode())
			yield break;
		
		string url = Util.GetURL("levelTimer.php?level=" + Application.loadedLevel + "&status=finished&playthrough="+playthroughId + "&levelTimerId="+ levelTimerId +"&widget=" + widgetCaptured);
		WWW www = new WWW(url);
		yield return www;
	}
	
	public static void ShowVictoryMenu()
	{
		showVictoryMenu = true;
		GUIController.SetVictoryMenu(showVictoryMenu);
	}
	
	/// <summary>
	/// Sets timeScale from the curve at the real-time fraction elapsed (0 to 1) and ends on the
	/// curve's value at 1; a duration of 0 or less changes nothing.
	/// </summary>
	public static IEnumerator DilateTime(float duration, AnimationCurve dilationCurve, GameObject cameraObject)
	{
		if(duration <= 0)
			yield break;
		
		float startTime = Time.realtimeSinceStartup;
		float timeToEnd = startTime + duration;
		
		while(Time.realtimeSinceStartup < timeToEnd)
		{
			float i = (Time.realtimeSinceStartup - startTime)/duration;
			Time.timeScale = dilationCurve.Evaluate(i);
			
			//Animate the camera explicitly and at full speed, otherwise why have all the trouble with Animation.Play blending
			if(cameraObject && cameraObject.animation)
				foreach (AnimationState state in cameraObject.animation)
					state.time = Time.realtimeSinceStartup - startTime;
			
			yield return null;
		}
		Time.timeScale = dilationCurve.Evaluate(1);
	}
	
	/// <summary>
	/// Shows the form and cursor, waits until the form closes after a successful submit or "No
	/// Thanks", then hides the cursor.
	/// </summary>
	public static IEnumerator DisplayCallToAction()
	{
		showCallToAction = true;
		Screen.showCursor = true;
		
		while(showCallToAction)
			yield return null;
		
		Screen.showCursor = false;
	}
	
	public static void AllowPause(bool input) { pauseAllowed = input; }
	public static void SetTimerStatus(bool input) { timerRunning = input; }
	public static void AddDeath() { totalDeaths++; deathsInLevel++; }
	public static void CaptureWidget() { widgetCaptured = true; }
	public static bool CaughtWidget() { return widgetCaptured; }
	
	/// <summary>
	/// Out-of-range indices wrap: level count or above loads scene 0, negatives load the last
	/// scene.
	/// </summary>
	public static void GoToLevel(int level)
	{
		
		Time.timeScale = 1.0f;
		pauseAllowed = true;
		pauseVisible = false;
		fading = false;
		
		// Saves the current knight's parts before the load so SetKnightFromPrevious can give them
		// to the next level's knight.
		KnightController knight = KnightController.FindObjectOfType(typeof(KnightController)) as KnightController;
		if(knight)
			knightParts = knight.GetKnightParts();
		
		if(Application.levelCount <= level)
			level = 0;
		if(level < 0)
			level = Application.levelCount - 1;
		
		if(!Util.InDebugMode() && level != 0)
			Screen.showCursor = false;
		
		Application.LoadLevel(level);
		
		// Per-level state is reset here so every level starts with zero deaths and time and no
		// widget.
		completed = false;
		showVictoryMenu = false;
		GUIController.SetVictoryMenu(showVictoryMenu);
		
		timerRunning = true;
		deathsInLevel = 0;
		timeSpentInLevel = 0;
		widgetCaptured = false;
		
		if(level == 0)
			PlayIntroMusic();
	}
	
	static KnightComponents knightParts;
	public static void SetKnightFromPrevious(KnightController knight)
	{
		// Does nothing until GoToLevel has found a knight at least once.
		if(knightParts!=null)
			knight.SetKnightParts(knightParts);
	}
	
	public virtual IEnumerator NextSong(int level)
	{
		songStarted = true;
		yield return new WaitForSeconds(3f);
		PlayMusic();
		songStarted = false;
	}
	
	public static void PlayIntroMusic() {
		PlayMusic("LGOTrackTrailer");
		transformObj.audio.loop = true;
	}
	
	static bool fadeMusicActive = false;
	/// <summary>
	/// Lowers volume by its starting value per second, so 0.4 reaches 0 in about a second; being
	/// scaled time, the fade halts while paused.
	/// </summary>
	public static IEnumerator StartRealMusic () {
		print("StartMusic");
		if(transformObj.audio.clip.name != "LGOTrackTrailer")
			yield break;
		
		fadeMusicActive = true;
		float time = 1f;
		bool fadeIn = false;
		float vol = transformObj.audio.volume;
		while (transformObj.audio.volume > 0f) {
			transformObj.audio.volume += Time.deltaTime * vol / time * ((fadeIn) ? 1f: -1f);
			yield return null;
		}
		transformObj.audio.Stop();
		transformObj.audio.loop = false;
		PlayMusic();
		fadeMusicActive = false;
	}
	
	public static void PlayMusic() {
		UnityScript.Lang.Array musicList = new UnityScript.Lang.Array( new string[] {
			"LGOTrackGoodLevel",
			"LGOTrackSoft"
		});
		
		string currentName = transformObj.audio.clip ? transformObj.audio.clip.name : string.Empty;
		string trackName = musicList[UnityEngine.Random.Range(0, musicList.length)] as string;
		// Draws again until the track differs from the current clip, so with two tracks the other
		// one always plays next.
		while(currentName == trackName)
			trackName = musicList[UnityEngine.Random.Range(0, musicList.length)] as string;
		
		PlayMusic(trackName);
	}
	
	public static void PlayMusic(string name) {
		// A huge minDistance and panLevel 0 make the music play in 2D at full volume wherever the
		// listener is; priority 0 is the highest.
		transformObj.audio.clip = SoundUtilities.GetMusic(name);
		transformObj.audio.minDistance = 1000000;
		transformObj.audio.priority = 0;
		transformObj.audio.panLevel = 0;
		transformObj.audio.volume = 0.4f;
		transformObj.audio.Play();
	}
	
	public virtual void Main ()
	{
				
	}
}
