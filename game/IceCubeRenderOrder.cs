using UnityEngine;

[System.Serializable]
public class IceCubeRenderOrder : MonoBehaviour
{
	//not from the inspector
	//determines the distance between each individual object type in the render queue
	//because e.g. all ice bodies, spikes, and cubes around the same ice body share the same offset number, then we will order them as well
	public static int iceCubeRenderQueueMinOffset = 1;
	public static int iceCubeRenderQueueIndividualSpacing = 2;

	public IceCubeRenderingEntry[] renderingEntries;
	private IceCubeRenderOrderManager manager;

	public virtual void Start ()
	{
		if (!manager)
			manager = IceCubeRenderOrderManager.Instance ();
		manager.RegisterIceCube (this);
	}

	public virtual void OnDestroy() 
	{
		// Unregistering keeps the manager from touching destroyed cubes.
		manager.UnregisterIceCube (this);
	}

	//gets given an offset that represents it's position in the render queue order
	public virtual void SetMaterialQueues(int baseOffset)
	{
		// Queues count down from 3000 (the transparent queue) in steps of 2, so sorted order 0 is
		// drawn last. Offset 2 gives 3000 - 1 - 4 = 2995 plus the entry's offset.
		int baseQueue = 3000 - IceCubeRenderOrder.iceCubeRenderQueueMinOffset - (baseOffset * IceCubeRenderOrder.iceCubeRenderQueueIndividualSpacing);
		foreach(IceCubeRenderingEntry entry in renderingEntries)
		{
			entry.renderer.material.renderQueue = baseQueue + entry.renderQueueOffset;
		}
	}
};

[System.Serializable]
public class IceCubeRenderingEntry
{
	public Renderer renderer;
	public int renderQueueOffset;
};
