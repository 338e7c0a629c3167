/*
 * Orders registered ice cubes for drawing. Instance lazily creates one manager on a new
 * GameObject. Cubes add and remove themselves through Register and Unregister. Every frame Update
 * sorts them by a camera-distance measure and hands out offsets 0, 1, 2… in that order. With the
 * IceCubeRenderOrder constants, offset n gives base queue 3000 − 1 − 2n. The nearest cube
 * therefore gets 2999 and farther ones lower queues, which are drawn earlier.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class IceCubeRenderOrderManager : MonoBehaviour
{
	private List<IceCubeRenderOrder> cubes = new List<IceCubeRenderOrder>();

	[System.NonSerialized]
	static IceCubeRenderOrderManager instance = null;
	public static IceCubeRenderOrderManager Instance ()
	{
		if(!instance) {
			var main = new GameObject();
			main.name = "IceCubeRenderOrderManager";
			instance = (IceCubeRenderOrderManager)main.AddComponent(typeof(IceCubeRenderOrderManager));
		}
		return instance;
	}
		
	public virtual void Update ()
	{
		cubes.Sort(new CubeDistanceSorter(Camera.main.transform.position));

		int offset = 0;
		foreach(IceCubeRenderOrder cube in cubes)
		{
			cube.SetMaterialQueues (offset);
			offset++;
		}
	}

	public virtual void RegisterIceCube (IceCubeRenderOrder cube)
	{
		cubes.Add (cube);
	}

	public virtual void UnregisterIceCube (IceCubeRenderOrder cube)
	{
		cubes.Remove(cube);
	}

	[System.Serializable]
	private class CubeDistanceSorter : IComparer<IceCubeRenderOrder>
	{
		private Vector3 cameraPos;
		public CubeDistanceSorter(Vector3 cameraPosition) 
		{
			cameraPos = cameraPosition;
		}
		
		public virtual int Compare(IceCubeRenderOrder a, IceCubeRenderOrder b)
		{
			//use depth distance
			Vector3 aDiff = a.transform.position - cameraPos;
			Vector3 bDiff = b.transform.position - cameraPos;
			// The measure is |dx| + |dy| plus a signed dz, so cubes farther ahead along +z sort
			// later; it is not a true Euclidean distance.
			float aDistance = Mathf.Abs(aDiff.x) + Mathf.Abs(aDiff.y) + aDiff.z;
			float bDistance = Mathf.Abs(bDiff.x) + Mathf.Abs(bDiff.y) + bDiff.z;
			return Comparer<float>.Default.Compare(aDistance, bDistance);
		}
	}
};
