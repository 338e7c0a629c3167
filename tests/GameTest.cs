using System;
using UnityEngine;

// Each test starts from an empty engine: its state is static, so tests run one at a time.
public abstract class GameTest : IDisposable
{
	protected GameTest() { Host.Reset(); }
	public void Dispose() { Host.Reset(); }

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
