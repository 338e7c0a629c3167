// Stand-in for the engine's player loop and services (UnityEngine): frame loop, coroutines, Time,
// Input, Application (scenes), Debug, PlayerPrefs, Resources. `Host` is not engine API: it is the
// small host interface that the example and the tests use to build scenes, run frames and press keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction {}
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForEndOfFrame : YieldInstruction {}
	public class WaitForFixedUpdate : YieldInstruction {}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waiting;
		internal float until;
		internal int afterFrame;
		internal bool done;
	}

	public static class Host
	{
		public static float frameTime = 0.02f;
		public static Vector2? click;
		public static bool quitRequested;
		public static List<string> log = new List<string>();
		public static List<Action> resetHooks = new List<Action>();

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
		internal static int buildingPrefab, deferAwake;
		static List<Component> awakeQueue = new List<Component>();
		static Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static int pendingLevel = -1;
		static float fixedTime;

		public static void RegisterScene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
		internal static int SceneCount { get { return scenes.Count == 0 ? 0 : scenes.Keys.Max() + 1; } }
		internal static int SceneIndex(string name) { return scenes.FirstOrDefault(s => s.Value.Key == name).Key; }

		// A prefab is built without entering the scene: no Awake, no updates, not found by Find.
		public static GameObject MakePrefab(Func<GameObject> build)
		{
			buildingPrefab++;
			try { return build(); } finally { buildingPrefab--; }
		}
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = MakePrefab(build); }

		// Loads a scene at once (the start of a run); Application.LoadLevel waits for the frame's end.
		public static void LoadScene(int index) { pendingLevel = index; LoadPendingLevel(); }

		public static void Press(KeyCode key) { Input.held.Add(key); Input.down.Add(key); }
		public static void Release(KeyCode key) { Input.held.Remove(key); }
		public static void Tap(KeyCode key) { Press(key); Frame(); Release(key); }
		public static void Click(Vector2 screenPoint) { click = screenPoint; Frame(); click = null; }
		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
		public static void RunFor(float seconds) { float end = Time.realtimeSinceStartup + seconds; while (Time.realtimeSinceStartup < end - 1e-4f) Frame(); }

		public static void Reset()
		{
			// What a run left behind is gone, as after a level load: references the game keeps to it test false.
			foreach (GameObject go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); awakeQueue.Clear();
			scenes.Clear(); prefabs.Clear(); log.Clear();
			buildingPrefab = deferAwake = 0; pendingLevel = -1; fixedTime = 0; click = null; quitRequested = false;
			Time.time = Time.realtimeSinceStartup = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
			Input.held.Clear(); Input.down.Clear();
			Application.loadedLevel = 0; Application.loadedLevelName = "";
			PlayerPrefs.values.Clear();
			// Each run after a reset draws the same random numbers, so a run can be repeated.
			Random.rng = new System.Random(0);
			foreach (Action hook in resetHooks) hook();
		}

		public static void Frame()
		{
			Time.frameCount++;
			// Real time advances by exactly frameTime each frame, ignoring timeScale, unlike the
			// engine, where it follows the wall clock.
			Time.realtimeSinceStartup += frameTime;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			float frameClock = Time.time;
			StartPending();
			while (fixedTime + Time.fixedDeltaTime <= frameClock + 1e-5f) {
				fixedTime += Time.fixedDeltaTime;
				Time.time = fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Resume(c => c.waiting is WaitForFixedUpdate);
				StartPending();
			}
			Time.time = frameClock;
			Time.deltaTime = frameTime * Time.timeScale;
			Each("Update");
			Resume(c => !(c.waiting is WaitForFixedUpdate) && !(c.waiting is WaitForEndOfFrame));
			Each("LateUpdate");
			// OnGUI runs once per frame here, unlike the engine, which calls it once for each GUI
			// event, often several times a frame.
			Each("OnGUI");
			Resume(c => c.waiting is WaitForEndOfFrame);
			foreach (var d in destroyQueue.Where(d => d.Key <= Time.time).ToList()) {
				destroyQueue.Remove(d);
				DestroyNow(d.Value);
			}
			Input.down.Clear();
			LoadPendingLevel();
		}

		static void StartPending()
		{
			foreach (MonoBehaviour b in behaviours.ToList())
				if (!b.started && Live(b)) { b.started = true; Call(b, "Start"); }
		}

		static bool Live(MonoBehaviour b) { return b && b.enabled && b.awoken && b.gameObject.activeInHierarchy; }

		static void Each(string method)
		{
			foreach (MonoBehaviour b in behaviours.ToList())
				if (Live(b) && b.started) Call(b, method);
		}

		static void LoadPendingLevel()
		{
			if (pendingLevel < 0) return;
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
			Application.loadedLevel = level;
			Application.loadedLevelName = scenes[level].Key;
			Debug.Log("Loaded level " + level + " (" + scenes[level].Key + ")");
			deferAwake++;
			try { scenes[level].Value(); } finally { deferAwake--; }
			AwakeQueued();
			foreach (MonoBehaviour b in behaviours.ToList())
				if (b && b.gameObject.activeInHierarchy) Invoke(b, "OnLevelWasLoaded", level);
		}

		// Component lifecycle ---------------------------------------------------------------
		internal static void Attached(Component c)
		{
			if (c.gameObject.prefab) return;
			c.OnAttach();
			if (c is MonoBehaviour b) behaviours.Add(b);
			if (deferAwake > 0) awakeQueue.Add(c);
			else if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Activate(mb);
		}

		static void AwakeQueued()
		{
			var queued = awakeQueue.ToList();
			awakeQueue.Clear();
			foreach (MonoBehaviour b in queued.OfType<MonoBehaviour>())
				if (b && b.gameObject.activeInHierarchy && !b.awoken) Activate(b);
		}

		internal static void Activate(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static List<MonoBehaviour> ActiveBehaviours(GameObject go)
		{
			return go.GetComponentsInChildren(typeof(MonoBehaviour), true).Cast<MonoBehaviour>()
				.Where(b => b.gameObject.activeInHierarchy && b.enabled).ToList();
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			// Destroying a Transform does nothing here, with no message, unlike the engine, which
			// refuses and logs an error.
			if (o is GameObject go) {
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) if (!(c is Transform)) DestroyNow(c);
				go.transform.parent = null;
				objects.Remove(go);
				go.destroyed = true;
				go.transform.destroyed = true;
			} else if (o is Component c && !(o is Transform)) {
				if (c is MonoBehaviour b) {
					if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
					if (b.awoken) Call(b, "OnDestroy");
					StopCoroutines(b);
					behaviours.Remove(b);
				}
				c.OnDetach();
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			} else if (!(o is Transform)) o.destroyed = true;
		}

		// Instantiate -------------------------------------------------------------------
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
			if (source == null) {
				return (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(original, null);
			}
			var map = new Dictionary<object, object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			deferAwake++;
			GameObject root;
			try {
				root = CloneObject(source, null, map, pairs);
				root.name = source.name + "(Clone)";
				foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
				root.transform.position = position ?? source.transform.position;
				root.transform.rotation = rotation ?? source.transform.rotation;
				foreach (var p in pairs) Attached(p.Value);
			} finally { deferAwake--; }
			if (deferAwake == 0) AwakeQueued();
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActive(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Skip(1)) {
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform) CloneObject(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				// Every instance field is copied here, private or not, unlike the engine's
				// Instantiate, which copies only serialized fields (public ones or those marked
				// SerializeField) and leaves the rest at their initial values.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, MapValue(f.GetValue(from), map));
			}
		}

		static object MapValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (map.TryGetValue(v, out object mapped)) return mapped;
			if (v is Object) return v;
			if (v is Array a) {
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				map[v] = copy;
				for (int i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(v.GetType());
				map[v] = copy;
				foreach (object item in list) copy.Add(MapValue(item, map));
				return copy;
			}
			if (v.GetType().IsSerializable && !v.GetType().IsValueType && v.GetType().Namespace != "System") {
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
				map[v] = copy;
				CopyFields(v, copy, v.GetType(), map);
				return copy;
			}
			return v;
		}

		// Messages -----------------------------------------------------------------------------
		static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + "." + name;
			if (!methodCache.TryGetValue(key, out MethodInfo[] found)) {
				found = new MethodInfo[0];
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
					if (found.Length > 0) break;
				}
				methodCache[key] = found;
			}
			return found;
		}

		// Calls the named method on a script; returns NoReceiver when it has none.
		internal static readonly object NoReceiver = new object();
		internal static object Invoke(Component c, string name, object value)
		{
			MethodInfo[] candidates = Methods(c.GetType(), name);
			MethodInfo m = candidates.FirstOrDefault(x => x.GetParameters().Length == 1 && value != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(value))
				?? candidates.FirstOrDefault(x => x.GetParameters().Length == 0)
				?? candidates.FirstOrDefault(x => value == null);
			if (m == null) return NoReceiver;
			object result = null;
			try {
				object[] args = m.GetParameters().Length == 0 ? null : new[] { value ?? (m.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(m.GetParameters()[0].ParameterType) : null) };
				result = m.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.GetType().Name + " in " + c.GetType().Name + "." + name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
				return null;
			}
			if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
			return result;
		}

		internal static void Call(Component c, string name) { Invoke(c, name, null); }

		internal static void Send(GameObject[] targets, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
					if (b && Invoke(b, name, value) != NoReceiver) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))).FirstOrDefault(t => t != null);
		}

		// Coroutines ------------------------------------------------------------------------------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) {
				Debug.LogError(e.GetType().Name + " in coroutine of " + c.owner.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
				more = false;
			}
			if (!more) { c.done = true; coroutines.Remove(c); return; }
			c.waiting = c.routine.Current;
			c.afterFrame = Time.frameCount;
			if (c.waiting is WaitForSeconds w) c.until = Time.time + w.seconds;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.waiting) {
				case WaitForSeconds w: return Time.time >= c.until - 1e-5f;
				case Coroutine other: return other.done;
				case WWW www: return www.isDone;
				case WaitForFixedUpdate f: return true;
				case WaitForEndOfFrame e: return true;
				default: return Time.frameCount > c.afterFrame;
			}
		}

		static void Resume(Func<Coroutine, bool> phase)
		{
			foreach (Coroutine c in coroutines.ToList()) {
				if (!coroutines.Contains(c)) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); c.done = true; continue; }
				if (phase(c) && Ready(c)) Step(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == b).ToList()) { c.done = true; coroutines.Remove(c); }
		}

	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		// No joystick is attached to the stand-in.
		public static float GetAxisRaw(string axis) { return 0f; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static int levelCount { get { return Host.SceneCount; } }
		/// <summary>
		/// Always false here, unlike the engine, which gives true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static void LoadLevel(int index) { Host.pendingLevel = index; }
		/// <summary>
		/// An unknown name maps to index 0 here, so the title loads, unlike the engine, which logs
		/// an error and loads nothing.
		/// </summary>
		public static void LoadLevel(string name) { LoadLevel(Host.SceneIndex(name)); }
		/// <summary>
		/// Quit only sets quitRequested and logs here, unlike the engine, which closes the player.
		/// </summary>
		public static void Quit() { Host.quitRequested = true; Debug.Log("Application.Quit"); }
		/// <summary>
		/// The URL is only logged here, unlike the engine, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		/// <summary>
		/// This writes at once a file of screen size times superSize whose pixels are all zero,
		/// unlike the engine, which captures the rendered frame.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize = 1)
		{
			int factor = Math.Max(1, superSize);
			int w = Screen.width * factor, h = Screen.height * factor;
			var raw = new MemoryStream();
			var row = new byte[1 + w * 3];
			using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			using (var png = new BinaryWriter(File.Create(filename))) {
				png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				var header = new MemoryStream();
				header.Write(BigEndian(w)); header.Write(BigEndian(h)); header.Write(new byte[] { 8, 2, 0, 0, 0 });
				Chunk(png, "IHDR", header.ToArray());
				Chunk(png, "IDAT", raw.ToArray());
				Chunk(png, "IEND", new byte[0]);
			}
		}
		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static void Chunk(BinaryWriter png, string type, byte[] data)
		{
			byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			png.Write(BigEndian(data.Length));
			png.Write(typed);
			uint crc = 0xffffffff;
			foreach (byte b in typed) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			png.Write(BigEndian((int)~crc));
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		static void Write(string prefix, object message)
		{
			string line = prefix + message;
			Host.log.Add(line);
			Console.WriteLine(line);
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory and Host.Reset clears them, unlike the engine, which keeps
		/// them between runs; only HasKey and SetString exist.
		/// </summary>
		internal static Dictionary<string, string> values = new Dictionary<string, string>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public class TextAsset : Object { public string text; }

	public static class Resources
	{
		// Sounds and text ship in a Resources folder beside the game's assembly.
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (Host.prefabs.TryGetValue(path, out GameObject prefab) && type.IsAssignableFrom(typeof(GameObject))) return prefab;
			string wav = Path.Combine(root, path + ".wav"), txt = Path.Combine(root, path + ".txt");
			if (File.Exists(wav) && type.IsAssignableFrom(typeof(AudioClip))) {
				byte[] data = File.ReadAllBytes(wav);
				int byteRate = BitConverter.ToInt32(data, 28);
				return new AudioClip(Path.GetFileName(path), (data.Length - 44) / (float)byteRate);
			}
			if (File.Exists(txt) && type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(txt) };
			return null;
		}
	}
}
