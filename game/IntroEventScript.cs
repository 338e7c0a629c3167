/*
 * Runs the title scene: shows a license until it is accepted, then plays a timed intro and opens
 * the start menu. Start makes sure a MainController exists and starts CheckForLicense, which polls
 * licenseAccepted each frame. That flag comes from PlayerPrefs or from AcceptLicense. PlayIntro
 * and the two knight sound coroutines start in the same frame, so their waits share one clock.
 * OnGUI redraws the license or level list every frame and rebuilds menuOptions each time;
 * selectedIndex and DoSelectedAction index into that array.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
[AddComponentMenu ("Scripts/Level Scripts/Intro Event Script")]
public class IntroEventScript : MonoBehaviour {
	public Transform bodySpawn;
	public Transform bodyPrefab;
	public Transform flamethrower;
	public Transform text;
	public Transform dust;
	public Transform dustTarget;
	public Transform knight1;
	public Transform knight2;
	public Transform levelAttributes;
	
	private bool axisInUse = false;
	private bool displayMenu = false;
	private bool displayLevelSelect = false;
	private bool displayInstructions = false;
	private string [] menuOptions;
	private int selectedIndex = 0;
	private GUIStyle licenseStyle;
	public Font font;
	private bool licenseAccepted;
	private SoundUtilities sound;
    private Vector2 sp = Vector2.zero;

    void Start() {
		// A controller and its AudioSource are created only when none exists, so the intro music
		// starts only in that case.
		if (!FindObjectOfType(typeof(MainController))) {
			var main = new GameObject();
			main.name = "Main Controller";
			main.AddComponent(typeof(AudioSource));
			main.AddComponent(typeof(MainController));
			MainController.PlayIntroMusic();
		}
		licenseStyle = new GUIStyle();
		licenseStyle.wordWrap = true;
		var texture = new Texture2D(1, 1);
		texture.SetPixel(1, 1, Color.white);
		texture.Apply();
		licenseStyle.normal.background = texture;
		licenseStyle.normal.textColor = Color.black;

		licenseStyle.font = font;
		licenseStyle.alignment = TextAnchor.UpperLeft;
		licenseStyle.padding = new RectOffset(10, 10, 10, 10);
		StartCoroutine(CheckForLicense());
		MainController.LetterBoxInvisible ();
	}

	IEnumerator CheckForLicense() {
		// A key stored by an earlier acceptance ends the loop at once; otherwise it waits for
		// AcceptLicense to set the flag.
		licenseAccepted = PlayerPrefs.HasKey("licenseAccepted");
		while (!licenseAccepted) {
			// waiting until license is accepted
			yield return null;
		}
		StartCoroutine(MainController.FadeIn());
		StartCoroutine(PlayIntro());
	}

	/// <summary>
	/// Times from start: knight animations at 0, falling body and scream at 1 s, flamethrower at
	/// 5.8 s, text at 8.8 s, then shake, dust and the start menu at 8.87 s.
	/// </summary>
	IEnumerator PlayIntro() {
		var fallingClip = SoundUtilities.GetCinema("falling_scream_intro");
		StartCoroutine(Knight1Sounds());
		StartCoroutine(Knight2Sounds());
		((Animator)knight1.GetComponent(typeof(Animator))).SetBool("Started", true);
		((Animator)knight2.GetComponent(typeof(Animator))).SetBool("Started", true);
		yield return new WaitForSeconds(1);
		var fallingKnight = (Transform)Instantiate(bodyPrefab, bodySpawn.transform.position, Quaternion.Euler(-90, 90, 0));
		AudioSource.PlayClipAtPoint(fallingClip, fallingKnight.transform.position);
		yield return new WaitForSeconds(4.8F);
		flamethrower.SendMessage("InputOn");
		yield return new WaitForSeconds(3);
		text.SendMessage("InputOn");
		yield return new WaitForSeconds(0.07F);
		Camera.main.SendMessage("Shake", ShakeStyle.Omni);
		Instantiate(dust, dustTarget.transform.position, Quaternion.identity);
		StartCoroutine(SetDisplayMenu());
	}

	/// <summary>
	/// Clips play at 1, 2 and 4 s after PlayIntro starts.
	/// </summary>
	IEnumerator Knight1Sounds() {
		var huhClip = SoundUtilities.GetCinema("knight_huh1");
		var winceClip = SoundUtilities.GetCinema("knight_wince");
		var heyClip = SoundUtilities.GetCinema("knight_hey");
		yield return new WaitForSeconds(1.0F);
		AudioSource.PlayClipAtPoint(huhClip, knight1.transform.position);
		yield return new WaitForSeconds(1.0F);
		AudioSource.PlayClipAtPoint(winceClip, knight1.transform.position);
		yield return new WaitForSeconds(2.0F);
		AudioSource.PlayClipAtPoint(heyClip, knight1.transform.position);
	}
	
	/// <summary>
	/// Clips play at 5.9, 7.4 and 8.7 s, so the thump lands just before the text at 8.8 s.
	/// </summary>
	IEnumerator Knight2Sounds() {
		var surpriseClip = SoundUtilities.GetCinema("knight_surprise");
		var chuckleClip = SoundUtilities.GetCinema("knight_chuckle");
		var thumpClip = SoundUtilities.GetTrap("crush_thump");
		yield return new WaitForSeconds(5.9F);
		AudioSource.PlayClipAtPoint(surpriseClip, knight2.transform.position);
		yield return new WaitForSeconds(1.5F);
		AudioSource.PlayClipAtPoint(chuckleClip, knight2.transform.position);
		yield return new WaitForSeconds(1.3F);
		AudioSource.PlayClipAtPoint(thumpClip, knight2.transform.position);
	}

	void Update() {
		// No input is taken while cGUI is showing anything.
		if (cGUI.showingAnyGUI) return;
		// Any key skips ahead to the menu, but only after the license is accepted and while no
		// menu or instructions are up.
		if (Input.anyKeyDown && !displayMenu && !displayLevelSelect && licenseAccepted && !displayInstructions) StartCoroutine(SetDisplayMenu());
    }

	IEnumerator SetDisplayMenu() {
		yield return null;
		// The guard stops the menu being set twice when both PlayIntro and a key press start this
		// coroutine.
		if (!displayMenu && !displayLevelSelect) {
			displayMenu = true;
			GUIController.SetStartMenu(displayMenu);
		}
	}
	
	/// <summary>
	/// An option such as Level#3 splits into two parts, so GoToLevel(3) runs; Accept and Decline
	/// contain no '#'.
	/// </summary>
	void DoSelectedAction() {
		var option = menuOptions[selectedIndex];
		if (option == "Accept") AcceptLicense();
		if (option == "Decline") Application.Quit();
		if (option.Split('#').Length > 1) MainController.GoToLevel(int.Parse((option.Split('#')[1])));
	}
	
	/// <summary>
	/// Hides the start menu and fades to black; OnGUI then draws the level list.
	/// </summary>
	void LevelSelect() {
		displayMenu = false;
		GUIController.SetStartMenu(displayMenu);
		StartCoroutine(MainController.FadeToBlack());
		displayLevelSelect = true;
	}
	
	void VisitSite() {
		Application.OpenURL("http://www.game-site.example");
	}
	
	void OnGUI() {
		GUI.skin = MainController.skin;
		// The license is drawn whenever it is unaccepted, even if a menu flag is also set.
		if (!licenseAccepted) DisplayLicense();
		if (!displayMenu && !displayLevelSelect && !displayInstructions) return;
		if (displayLevelSelect) DisplayLevelSelect();
		if (displayInstructions) DisplayInstructions();
	}
	
	void DisplayLicense() {
		int width = 500;
		int height = (int)(Screen.height/1.5f);
		GUI.BeginGroup(new Rect(Screen.width/2 - (width/2), Screen.height/2 - (height/2), width, height));
		// menuOptions is rebuilt on every GUI pass, so selectedIndex must stay 0 or 1 here for the
		// focus call at the end.
		menuOptions = new string[2];
		var txt = Resources.Load("README") as TextAsset;
		// Content height is 16 px per README line but never less than the visible area: with
		// Screen.height 900, height is 600, and a 20-line README gives 320, raised to 550.
		var totalHeight = txt.text.Split('\n').Length * 16;
		totalHeight = Mathf.Max(totalHeight, height - 50);
		sp = GUI.BeginScrollView(new Rect(0, 0, width-10, height-50), sp, new Rect(0, 0, width-30, totalHeight), false, true);
		GUI.Label(new Rect(0, 0, width-40, totalHeight), txt.text, licenseStyle);
		GUI.EndScrollView();
		menuOptions[0] = "Decline";
		GUI.SetNextControlName(menuOptions[0]);
		if (GUI.Button(new Rect(width - (20 + 200), height-40, 80, 30), "Decline")) Application.Quit();
		menuOptions[1] = "Accept";
		GUI.SetNextControlName(menuOptions[1]);
		if (GUI.Button(new Rect(width - (20 + 100), height-40, 80, 30), "Accept"))  AcceptLicense();
		GUI.EndGroup();
		GUI.FocusControl(menuOptions[selectedIndex]);
	}
	
	/// <summary>
	/// The stored key lets CheckForLicense pass at once on later runs; selectedIndex resets because
	/// the next menu's options differ.
	/// </summary>
	void AcceptLicense() {
		PlayerPrefs.SetString("licenseAccepted", "yup");
		licenseAccepted = true;
		selectedIndex = 0;
	}
	
	void DisplayInstructions() {
		GUI.BeginGroup(new Rect(Screen.width/2 - 200, Screen.height/4, 400, 200));
		GUI.Box(new Rect(0, 0, 400, 200), string.Empty);
		GUI.Label(new Rect(50, 0, 300, 50), "Use the arrow keys or W-A-S-D to move");
		GUI.Label(new Rect(50, 75, 300, 50), "Spacebar to jump");
		GUI.Label(new Rect(50, 150, 300, 50), "Press space to continue");
		GUI.EndGroup();
	}
	
	void DisplayLevelSelect() {
		// The list leaves out two scenes: with levelCount 10 it holds Level#1 to Level#8, matching
		// buttons for i = 1 to 8, each 40 px lower and loading scene i.
		menuOptions = new string[Application.levelCount - 2];
		for (var i = 0; i < Application.levelCount - 2; i++) {
			menuOptions[i] = "Level#" + (i + 1);
		}

        sp = GUI.BeginScrollView(new Rect(Screen.width/2 - 100, 30, 200, Screen.height - 50), sp, new Rect(0, 0, 200, (Application.levelCount - 2) * 70));
		for (var i = 1; i < Application.levelCount - 1; i++) {
			GUI.SetNextControlName("Level#" + i);
			if (GUI.Button(new Rect(20, 20 + (40 * (i - 1)), 150, 30), "Level " + i)) MainController.GoToLevel(i);
        }
        GUI.EndScrollView();
        // selectedIndex must be below levelCount - 2 for this lookup.
        GUI.FocusControl(menuOptions[selectedIndex]);
	}
}
