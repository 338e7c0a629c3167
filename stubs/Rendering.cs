// Stand-in for the engine's rendering (UnityEngine): renderers and their materials, textures, lights,
// the main camera, text meshes, quality levels, the screen, and gizmos. Nothing is drawn: each keeps
// what the scripts set and gives it back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		// Stand-in: the mesh's local size (a unit cube unless the host sets it), for bounds.
		public Vector3 meshSize = Vector3.one;
		Material[] shared = new Material[0];
		bool instanced;

		public Material sharedMaterial {
			get { return shared.Length > 0 ? shared[0] : null; }
			set { Material[] m = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1]; m[0] = value; sharedMaterials = m; }
		}
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }

		// The first access gives this renderer its own copies of its materials, as the engine does.
		public Material material { get { Instance(); return sharedMaterial; } }
		public Material[] materials { get { Instance(); return sharedMaterials; } }

		void Instance()
		{
			if (instanced) return;
			instanced = true;
			shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
		}

		// World box of the mesh: its size times the world scale, around the object's position.
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(meshSize.x * s.x), Mathf.Abs(meshSize.y * s.y), Mathf.Abs(meshSize.z * s.z)));
			}
		}

		// A copy made by Instantiate shares the materials until it asks for its own.
		protected internal override void OnAttach() { instanced = false; }
	}

	public class MeshRenderer : Renderer {}
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object {}

	public class LineRenderer : Renderer
	{
		public List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };
		public void SetPosition(int index, Vector3 position)
		{
			while (positions.Count <= index) positions.Add(Vector3.zero);
			positions[index] = position;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Vector2 mainTextureOffset;
		public int renderQueue = 2000;

		// Stand-in: the shader is not modelled, so the contents only name the material.
		public Material(string contents) { name = contents; }
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			mainTextureOffset = source.mainTextureOffset;
			renderQueue = source.renderQueue;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string property, Color value) { colors[property] = value; }
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { float f; return floats.TryGetValue(property, out f) ? f : 0f; }
		public void SetTexture(string property, Texture value) { textures[property] = value; }
		public Texture GetTexture(string property) { Texture t; return textures.TryGetValue(property, out t) ? t : null; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		// Coordinates wrap around (repeat mode), so (1, 1) on a 1x1 texture is its only pixel.
		int Index(int x, int y) { return ((y % height + height) % height) * width + (x % width + width) % width; }
		public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
		// There is no graphics card to upload to: the pixels set are already the texture's.
		public void Apply() {}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class Camera : Behaviour
	{
		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main {
			get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen;
		public static bool showCursor = true;
		public static Resolution[] resolutions {
			get { return new[] { Res(800, 600), Res(1024, 768), Res(1280, 720), Res(1920, 1080) }; }
		}
		public static Resolution currentResolution { get { return Res(width, height); } }

		static Screen() { Host.resetHooks.Add(() => { width = 1280; height = 720; fullScreen = false; showCursor = true; }); }

		static Resolution Res(int w, int h) { return new Resolution { width = w, height = h }; }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class QualitySettings
	{
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;
		static QualitySettings() { Host.resetHooks.Add(() => level = 3); }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	// Gizmos are only drawn in the editor: here they draw nothing.
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) {}
		public static void DrawSphere(Vector3 center, float radius) {}
		public static void DrawWireSphere(Vector3 center, float radius) {}
		public static void DrawIcon(Vector3 center, string name) {}
	}
}
