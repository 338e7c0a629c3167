using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class KnightScratch : GameTest
{
	readonly ITestOutputHelper o;
	public KnightScratch(ITestOutputHelper o) { this.o = o; }
	static KnightController Level(Vector3 spawn, Action build = null)
	{
		Scenes.Register();
		Host.LoadScene(1);
		GameObject.Find("Spawn Point").transform.position = spawn;
		var main = (MainController)new GameObject("Main Controller").AddComponent(typeof(MainController));
		main.enabled = false;
		main.SetDefaultButtons();
		if (build != null) build();
		Host.Frames(40);
		return (KnightController)GameObject.FindWithTag("Player").GetComponent(typeof(KnightController));
	}
	void Log() { foreach (var l in Host.log) o.WriteLine("LOG " + l.Split('\n')[0]); Host.log.Clear(); }

	[Fact]
	public void Step()
	{
		var k = Level(Vector3.zero, () => Box("Step", new Vector3(4, 0.2f, 0), new Vector3(2, 0.4f, 4)));
		Host.Press(KeyCode.RightArrow);
		for (int i = 0; i < 40; i++) { Host.Frame(); o.WriteLine(k.transform.position.ToString("F3") + " " + k.GetVelocity().ToString("F3") + " g" + k.IsGrounded() + " fc" + k.IsForwardClear() + " dir" + k.GetInputDirection()); }
		Log();
	}

	[Fact]
	public void Routes()
	{
		var k = Level(Vector3.zero);
		var squash = GameObject.Find("Crusher Edge");
		o.WriteLine("squash " + (squash != null));
		foreach (string m in new[] { "KillWithEffect", "Crush", "Eat", "Dismember", "KillAndFreeze" }) {
			o.WriteLine("== " + m + " audio " + k.audio.isPlaying);
			if (m == "KillWithEffect") {
				var eff = new GameObject("Eff"); eff.AddComponent(typeof(DeathEffect));
				k.SendMessage(m, eff);
			} else k.SendMessage(m);
			Host.Frames(5);
			o.WriteLine("dying " + ((KnightDeaths)k.GetComponent(typeof(KnightDeaths))).IsDying() + " audio " + k.audio.isPlaying + " " + (k.audio.clip ? k.audio.clip.name : "-"));
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) if (t.name.Contains("Corpse")) o.WriteLine(" corpse " + t.name + " parent " + (t.parent ? t.parent.name : "-"));
			Log();
			k.SendMessage("AllowRespawn");
			Host.Frames(3);
			Host.Tap(KeyCode.Space);
			Host.Frames(3);
			o.WriteLine("after dying " + ((KnightDeaths)k.GetComponent(typeof(KnightDeaths))).IsDying());
			Log();
		}
	}
}
