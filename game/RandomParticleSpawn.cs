// Plays particle effects, spinning feathers, etc at random locations over time

using UnityEngine;

[System.Serializable]
public class RandomParticleSpawn : MonoBehaviour {
	public Transform[] spawnPoints;
	public GameObject[] particles;
	public float minInterval = 1;
	public float maxInterval = 1;
	public bool parentToSpawnPoint = true;
	
	float nextSpawn;
	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
		if (nextSpawn >= Time.time)	return;
		
		// Waits between minInterval and maxInterval seconds. nextSpawn starts at 0, so spawning
		// begins once time passes zero.
		nextSpawn = Time.time + Random.Range(minInterval,maxInterval);
		
		// The integer Range excludes its maximum, so every index is valid.
		Transform point = spawnPoints[Random.Range(0,spawnPoints.Length)];
		GameObject particleToSpawn = particles[Random.Range(0,particles.Length)];
		GameObject particleInstance = (GameObject)Instantiate(particleToSpawn,point.transform.position,point.transform.rotation);
		
		// Parent if necessary
		if (parentToSpawnPoint)	particleInstance.transform.parent = point;
	}
}
