using UnityEngine;
using Xunit;

public class TrapTests : GameTest
{
	class Victim : MonoBehaviour { public int deaths; void OnDeath() { deaths++; } }

	[Fact]
	public void FallingBodyIntoDeathTriggerGetsOnDeath()
	{
		Box("Pit", Vector3.zero, new Vector3(4, 1, 4), true).AddComponent(typeof(DeathNoBodyTrigger));
		var body = Box("Body", new Vector3(0, 3, 0), Vector3.one);
		body.AddComponent(typeof(Rigidbody));
		var victim = (Victim)body.AddComponent(typeof(Victim));
		Host.Frames(60);
		Assert.Equal(1, victim.deaths);
	}
}
