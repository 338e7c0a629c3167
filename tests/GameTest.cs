using System;
using UnityEngine;

// Each test starts from an empty engine: its state is static, so tests run one at a time.
public abstract class GameTest : IDisposable
{
	protected GameTest() { Host.Reset(); }
	public void Dispose() { Host.Reset(); }

	protected static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }

	// One of the example's levels loaded on its own, with the keys the title's MainController would
	// have set; that MainController is switched off so its music and reports stay out of the test.
	protected static MainController Level(int n)
	{
		Scenes.Register();
		Host.LoadScene(n);
		var main = Add<MainController>(new GameObject("Main Controller"));
		main.enabled = false;
		main.SetDefaultButtons();
		return main;
	}

	protected static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger = false)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		var box = (BoxCollider)go.AddComponent(typeof(BoxCollider));
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}
}
