// Stand-in for the third-party input-remapping package (cInput, cGUI): named actions bound to a primary
// and a secondary key, axes made of two actions, rebinding by the next key pressed, reset to defaults.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class cInput {

	class Binding {
		public string name, primary, secondary, defaultPrimary, defaultSecondary;
	}

	static readonly List<Binding> inputs = new List<Binding>();
	static readonly Dictionary<string, string[]> axes = new Dictionary<string, string[]>();

	public static bool allowDuplicates;
	public static bool scanning;

	// What ChangeKey is waiting to bind.
	static Binding scanTarget;
	static int scanColumn, scanFrame;
	static bool scanMouseButtons, scanJoystickButtons, scanKeyboard;
	static GameObject scanner;

	static cInput() {
		Host.resetHooks.Add(Reset);
	}

	static void Reset() {
		inputs.Clear();
		axes.Clear();
		allowDuplicates = false;
		scanning = false;
		scanTarget = null;
		scanner = null;
	}

	public static int length {
		get { return inputs.Count; }
	}

	// The first SetKey of an action also records its defaults for ResetInputs.
	public static void SetKey(string action, string primary, string secondary = "None") {
		Binding b = inputs.Find(x => x.name == action);
		if (b == null) {
			b = new Binding { name = action, defaultPrimary = primary, defaultSecondary = secondary };
			inputs.Add(b);
		}
		b.primary = primary;
		b.secondary = secondary;
	}

	public static void SetAxis(string axisName, string negativeAction, string positiveAction) {
		axes[axisName] = new string[] { negativeAction, positiveAction };
	}

	public static bool GetKeyDown(string action) {
		Binding b = Find(action);
		return KeyDown(b.primary) || KeyDown(b.secondary);
	}

	public static bool GetButton(string action) {
		Binding b = Find(action);
		return KeyHeld(b.primary) || KeyHeld(b.secondary);
	}

	public static bool GetButtonDown(string action) {
		return GetKeyDown(action);
	}

	public static float GetAxisRaw(string axisName) {
		string[] pair;
		if (!axes.TryGetValue(axisName, out pair))
			throw new ArgumentException("No axis named " + axisName);
		return (GetButton(pair[1]) ? 1f : 0f) - (GetButton(pair[0]) ? 1f : 0f);
	}

	// Column 0 is the action name, 1 the primary key, 2 the secondary key.
	public static string GetText(int index, int column) {
		return Text(inputs[index], column);
	}

	public static string GetText(string action, int column) {
		return Text(Find(action), column);
	}

	// Binds the next key pressed from a later frame on to the action's primary (1) or secondary (2)
	// key. The flags say which kinds of input may be taken; axes are never scanned.
	public static void ChangeKey(string action, int column, bool mouseAxes, bool mouseButtons, bool joystickAxes,
			bool joystickButtons, bool keyboard) {
		scanTarget = Find(action);
		scanColumn = column;
		scanMouseButtons = mouseButtons;
		scanJoystickButtons = joystickButtons;
		scanKeyboard = keyboard;
		scanFrame = Time.frameCount;
		scanning = true;
		if (!scanner) {
			scanner = new GameObject("cInput scanner");
			UnityEngine.Object.DontDestroyOnLoad(scanner);
			scanner.AddComponent(typeof(cInputScanner));
		}
	}

	public static void ResetInputs() {
		foreach (Binding b in inputs) {
			b.primary = b.defaultPrimary;
			b.secondary = b.defaultSecondary;
		}
	}

	// Called every frame by the scanner object while scanning.
	internal static void Scan() {
		if (!scanning || Time.frameCount <= scanFrame)
			return;
		foreach (KeyCode key in Enum.GetValues(typeof(KeyCode))) {
			if (key == KeyCode.None || !Input.GetKeyDown(key))
				continue;
			string name = key.ToString();
			bool allowed = name.StartsWith("Mouse") ? scanMouseButtons
				: name.StartsWith("Joystick") ? scanJoystickButtons : scanKeyboard;
			if (!allowed)
				continue;
			if (!allowDuplicates)
				foreach (Binding b in inputs) {
					if (b.primary == name) b.primary = "None";
					if (b.secondary == name) b.secondary = "None";
				}
			if (scanColumn == 1) scanTarget.primary = name;
			else scanTarget.secondary = name;
			scanning = false;
			return;
		}
	}

	static Binding Find(string action) {
		Binding b = inputs.Find(x => x.name == action);
		if (b == null)
			throw new ArgumentException("No input named " + action);
		return b;
	}

	static string Text(Binding b, int column) {
		return column == 0 ? b.name : column == 1 ? b.primary : b.secondary;
	}

	// Joystick axis names such as "Joy1 Axis 1-" read the sign of that engine axis; they count as
	// held only, which is all the game asks of them.
	static bool KeyHeld(string key) {
		if (key == "None")
			return false;
		if (key.StartsWith("Joy") && key.Contains(" Axis ")) {
			float v = Input.GetAxisRaw(key.Substring(0, key.Length - 1));
			return key.EndsWith("-") ? v < 0 : v > 0;
		}
		return Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), key));
	}

	static bool KeyDown(string key) {
		if (key == "None" || (key.StartsWith("Joy") && key.Contains(" Axis ")))
			return false;
		return Input.GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), key));
	}
}

// Hidden object that lets cInput look for the next key pressed once per frame.
internal class cInputScanner : MonoBehaviour {
	public void Update() {
		cInput.Scan();
	}
}

public static class cGUI {
	public static GUISkin cSkin;
	public static bool showingAnyGUI;

	static cGUI() {
		Host.resetHooks.Add(() => { cSkin = null; showingAnyGUI = false; });
	}

	public static void ToggleGUI() {
		showingAnyGUI = !showingAnyGUI;
	}
}
