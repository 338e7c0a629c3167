/*
 * Moves a loop of bodies around a stadium-shaped path: two straight runs of length |pointA -
 * pointB|, offset by radius on either side, joined by two half circles. Start builds everything.
 * It splits conveyorObjectsList into entries named like an existing child and entries to copy,
 * then repeats the copied pattern until it covers the perimeter. It gives each repeat a dummy with
 * a connector to the previous dummy, and parents the existing objects to the dummies. After that,
 * each FixedUpdate advances the shared phase cyclePosition and places every dummy at its own
 * cycleOffset plus that phase. InputOn and InputOff switch running against startRunning.
 */
using UnityEngine;

#region Public fields
[System.Serializable]
[AddComponentMenu("Scripts/Object Scripts/Conveyor Controller")]
public class ConveyorController : Controller, ITrap
{
	public bool startRunning = true;
	public bool evenSpacing = true;
	public float cycleFrequency = 0.2f;
	public bool reverse = false;
	public bool rotateChildren = true;
	public bool finishLoop = false;
	public GameObject attachedObjectButton;
	public Transform dummyPrefab;
	public Transform connectorPrefab;

#endregion
#region Unity fields
	/// <summary>
	/// Shared phase of the whole belt, kept in [0, 1) by Mathf.Repeat; a full lap of the perimeter
	/// is 1.
	/// </summary>
	private float cyclePosition = 0;
	[SerializeField] float radius;//mirror of SplineController radius, unfortunately unity doens't give direct access
	/// <summary>
	/// Ends of the straight runs, in the local space of this transform; the gizmos draw a circle of
	/// radius around each.
	/// </summary>
	public Vector3 pointA;
	public Vector3 pointB;
	private float straightLength;
	private float circleHalfArc;
	private float totalPerimeter;
	#endregion
#region Data structures

	/// <summary>
	/// One slot on the belt: what to carry, its stored pose, where on the loop it sits, and the
	/// dummy created for it at runtime.
	/// </summary>
	[System.Serializable]
	public class ConveyorAttachInfo
	{
		public Transform	@object;
		public Vector3	position;
		public Vector3	rotation;
		/// <summary>
		/// Fraction of the loop in [0, 1) at which this slot sits when cyclePosition is 0.
		/// </summary>
		public float		cycleOffset;
		[System.NonSerialized]
		public Transform	dummy;
		public bool		isPrefab;
		
		public ConveyorAttachInfo ()
		{
			isPrefab = true;
		}
	}


	[SerializeField] public ConveyorAttachInfo[] conveyorObjectsList; 
	private UnityScript.Lang.Array prefabObjectList, existingObjectList;
	/// <summary>
	/// Final arrays built by PopulateInternalAttachLists; FixedUpdate moves only the entries of
	/// prefabObjects.
	/// </summary>
	private ConveyorAttachInfo[] prefabObjects, existingObjects;
	#endregion
#region Runtime fields
	[System.NonSerialized]		public bool running = false;

	private Vector3 up;
	private Vector3 right;
	private float circlePercentage;
	private float lengthPercentage;
	#endregion
#region Unity functions
	public virtual void Reset () {
		if (!dummyPrefab)
			dummyPrefab = GameObject.FindWithTag("ConveyorDummy").transform;
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		straightLength = Vector3.Distance(pointA, pointB);
		// Example: radius 1 and straightLength 4 give 2π + 8 ≈ 14.28, with each half circle
		// (circleHalfArc) π ≈ 3.14.
		totalPerimeter = (2 * radius * Mathf.PI) + (2 * straightLength);
		circleHalfArc = radius * Mathf.PI;

		SplitPrefabAndExistingObjects();
		// An empty object stands in when no entry needs copying, so the pattern and prefabObjects
		// have at least one entry.
		if(prefabObjectList.length == 0)
		{
			ConveyorAttachInfo entry = new ConveyorAttachInfo();
			entry.@object = ((GameObject) Instantiate(new GameObject(), Vector3.zero, Quaternion.identity)).transform;
			prefabObjectList.Push(entry);
		}
		
		float patternLength = GetPatternLength();
		PopulateInternalAttachLists(patternLength);
		InstantiateObjects();

		running = startRunning;
	}
	
	// Populates prefabObjectList, existingObjectList
	public virtual void SplitPrefabAndExistingObjects()
	{
		//sort out the prefabs from the attached existing objects
		existingObjectList = new UnityScript.Lang.Array();
		prefabObjectList = new UnityScript.Lang.Array();
		Component[] existingChildren = GetComponentsInChildren(typeof(Transform));
		foreach(ConveyorAttachInfo attachInfo in conveyorObjectsList) 
		{
			//ignore null, null could be either a spline attribute ('road' list) or an attribute component with no renderer
			if (!attachInfo.@object)
			{
				continue;
			}

			bool existing = false;
			foreach(Component child in existingChildren)
			{
				// An entry counts as existing only if its object's name equals the name of a
				// Transform under this object; the first match ends the search.
				if(child.name == attachInfo.@object.name)
				{
					existingObjectList.Push(attachInfo);
					existing = true;
					break;
				}
			}

			if(!existing)
				prefabObjectList.Push(attachInfo);
		}
	}
	// returns the total width of one pattern of prefabs
	public virtual float GetPatternLength()
	{
		float length = 0;
		// Entries without a renderer count as wide as the dummy prefab's renderer bounds.
		Vector3 defaultPrefabSize = dummyPrefab.gameObject.renderer.bounds.size;

		foreach(ConveyorAttachInfo prefab in prefabObjectList)
		{
			if(prefab.@object.renderer)
				length += prefab.@object.renderer.bounds.size.x;
			else
				length += defaultPrefabSize.x;
		}
		return length;
	}

	public virtual void PopulateInternalAttachLists (float patternLength)
	{
		// Repeats the whole pattern once per patternLength step while the running total is under
		// the perimeter. Example: patternLength 2 and perimeter 14.28 give totals 0, 2, …, 14,
		// which is eight copies of the pattern.
		UnityScript.Lang.Array prefabObjectListTemp = new UnityScript.Lang.Array();
		//compile prefabs into full attached lists
		for (float total = 0; total < totalPerimeter; total += patternLength)
		{
			foreach(ConveyorAttachInfo prefab in prefabObjectList)
			{
				ConveyorAttachInfo newObj = new ConveyorAttachInfo();
				newObj.cycleOffset = total / totalPerimeter;
				newObj.@object = prefab.@object;
				newObj.rotation = prefab.rotation;
				newObj.position = prefab.position;
				prefabObjectListTemp.Push(newObj);
			}
		}
		prefabObjects = prefabObjectListTemp.ToBuiltin(typeof(ConveyorAttachInfo)) as ConveyorAttachInfo[];
		existingObjects = existingObjectList.ToBuiltin(typeof(ConveyorAttachInfo)) as ConveyorAttachInfo[];
	}

	public virtual void  InstantiateObjects() {
		int itemIndex = 0;
		foreach(ConveyorAttachInfo prefab in prefabObjects)
		{
			CreateAttachedObjectsFromPrefabs (prefab, itemIndex);
			itemIndex++;
		}

		// Starting from the last entry makes the first connector point back to the final dummy,
		// which closes the chain into a loop.
		ConveyorAttachInfo lastEntry = prefabObjects[prefabObjects.Length - 1];
		foreach(ConveyorAttachInfo currentEntry in prefabObjects)
		{
			CreateConnector (currentEntry, lastEntry);
			lastEntry = currentEntry;
		}
		
		AttachExistingObjects();
	}
	
	/// <summary>
	/// Replaces prefab.@object with a new copy parented under a fresh dummy, and tells
	/// attachedObjectButton about it if one is set. It then overwrites cycleOffset with an even
	/// share of the loop by index, so eight entries sit at 0, 0.125, …, 0.875, whatever their
	/// widths.
	/// </summary>
	public virtual void  CreateAttachedObjectsFromPrefabs (ConveyorAttachInfo prefab, int itemIndex) {
		//give ourselves fancy dummy objects to mess with, make the real objects children of these dummies
		prefab.dummy = (Transform) Instantiate(dummyPrefab, Vector3.zero, Quaternion.identity);
		prefab.dummy.transform.parent = transform;
		
		//instantiate prefab attachments to spline
		Quaternion prefabRotation = Quaternion.identity;
		prefabRotation.eulerAngles = prefab.rotation;
		if (prefab.@object)
		{
			prefab.@object = (Transform) Instantiate(prefab.@object, prefab.position, prefabRotation);
			prefab.@object.transform.parent = prefab.dummy.transform;
			if (attachedObjectButton != null)
				attachedObjectButton.SendMessage ("AddToTriggeredObjects", prefab.@object.gameObject, SendMessageOptions.DontRequireReceiver);
		}
		//adjust cycle offset
		prefab.cycleOffset = (1.0f / prefabObjects.Length) * itemIndex;
	}
	
	public virtual void  CreateConnector (ConveyorAttachInfo currentEntry, ConveyorAttachInfo lastEntry) {
		//create links
		Transform connector = (Transform)Instantiate(connectorPrefab, new Vector3(0,0,0), Quaternion.identity);
		connector.transform.parent = currentEntry.dummy.transform;
		connector.SendMessage("SetTarget", lastEntry.dummy);
	}

	public virtual void AttachExistingObjects ()
	{
		foreach(ConveyorAttachInfo existingObj in existingObjects)
		{
			ConveyorAttachInfo lastPrefab = null;
			foreach (ConveyorAttachInfo prefab in prefabObjects)
			{
				// Existing objects keep their serialized cycleOffset. An exact match attaches to
				// that entry; otherwise the object goes to the entry whose offset is just below
				// its own.
				if(existingObj.cycleOffset == prefab.cycleOffset)
				{
					AttachObject(existingObj, prefab);
					lastPrefab = prefab;
				}
				else
				{
					if(lastPrefab != null)
					{
						if(lastPrefab.cycleOffset < existingObj.cycleOffset && prefab.cycleOffset > existingObj.cycleOffset)
							AttachObject(existingObj, lastPrefab);
					}

					lastPrefab = prefab;
				}
			}
		}
	}
	
	public virtual void AttachObject (ConveyorAttachInfo existingObj, ConveyorAttachInfo conveyorPart)
	{
		Quaternion prefabRotation = Quaternion.identity;
		prefabRotation.eulerAngles = existingObj.rotation;
		// The object is placed on the dummy and given its stored rotation in world space before
		// parenting, so it then rides with the dummy.
		existingObj.@object.transform.position = conveyorPart.dummy.transform.position;
		existingObj.@object.transform.rotation = prefabRotation;
		existingObj.@object.transform.parent = conveyorPart.dummy.transform;
	}

	public virtual void DestroyExistingObjects ()
	{
		// Connectors are children of the dummies, so destroying the dummies removes them too.
		foreach(ConveyorAttachInfo prefabObj in prefabObjects)
		{
			Destroy(prefabObj.@object.gameObject);
			Destroy(prefabObj.dummy.gameObject);
		}
		// With an empty array, FixedUpdate has no entries left to move.
		prefabObjects = new ConveyorAttachInfo[0];
	}

	
	//moves the platforms independently to create an illusion of a conveyor belt
	public virtual void FixedUpdate ()
	{
		// right is the unit vector from pointB toward pointA; up is perpendicular to it in the XY
		// plane.
		right = (pointA - pointB).normalized;
		up = Vector3.Cross(right, Vector3.forward);
		circlePercentage = circleHalfArc / totalPerimeter;
		// Example: circleHalfArc 3.14 over perimeter 14.28 gives a circlePercentage of about 0.22
		// and a lengthPercentage of about 0.28, so the two straights together with the two arcs
		// sum to 1.
		lengthPercentage = 0.5f - circlePercentage;
		
		float cycleAmount = cycleFrequency * Time.deltaTime;
		// Example: cycleFrequency 0.2 and a 0.02 s step add 0.004 a step, one lap per 5 s. Once
		// stopped with finishLoop set, the belt keeps going until the phase wraps to within one
		// step of 0.
		if (running || (finishLoop && cyclePosition - cycleAmount > 0))
			cyclePosition = Mathf.Repeat(cyclePosition + ((reverse ? -1 : 1) * (cycleAmount)), 1); //move dat, + increasing cycle position moves counter clockwise, must reverse order of pointA/B
		
		foreach(ConveyorAttachInfo entry in prefabObjects)
		{
			UpdateConveyorObject(entry);
		}
	}

	private void UpdateConveyorObject(ConveyorAttachInfo entry)
	{
		// Segments with the figures above: [0, 0.28) first straight, [0.28, 0.5) first arc, [0.5,
		// 0.78) return straight, [0.78, 1) second arc.
		float thisCycle = Mathf.Repeat(entry.cycleOffset + cyclePosition, 1); //modifies the cycle offset of individual prefabs
		
		Vector3 position = new Vector3(0,0,0);
		float rot = 0;
		float angle = 0;
		
		//relative angle to x axis of pointA and pointB
		float angleDeg = Vector3.Angle(pointA - pointB, Vector3.left);
		// Vector3.Angle is unsigned, so the sign is taken from whether pointB lies below pointA.
		if(pointB.y <= pointA.y)
			angleDeg = -angleDeg;
		//four cases
		
		//negative first half of length
		if (thisCycle < lengthPercentage)
		{
			// Maps the segment onto -0.5..0.5 of straightLength along right. Example: thisCycle
			// 0.14 gives offset 0, which is the midpoint, radius above the centre line.
			position += GetStraightLengthPosition((thisCycle / lengthPercentage) - 0.5f);
			rot = angleDeg;
		} 
		//first half of circle
		else if (thisCycle < 0.5f)
		{
			// Angle runs from 0 to π across the arc. At 0 the point equals the straight's end
			// (0.5·straightLength·right + up·radius), so there is no jump.
			angle = ((thisCycle - lengthPercentage) / circlePercentage) * Mathf.PI;
			position = GetCircularPosition (angle, 1);
			rot = Mathf.LerpAngle(angleDeg, angleDeg - 180, angle / Mathf.PI);
		}
		//positive first half of length
		else if (thisCycle < (0.5f + lengthPercentage))
		{
			// Negating the straight-run position puts this run radius below the centre line,
			// travelling the opposite way.
			position -= GetStraightLengthPosition(((thisCycle - 0.5f) / lengthPercentage) - 0.5f);
			rot = angleDeg + 180;
		}
		//last half of circle
		else
		{
			// Continues from π to 2π with the arc centred at the other end; at 2π the point equals
			// the start of the first straight.
			angle = (((thisCycle - lengthPercentage - 0.5f) / circlePercentage) * Mathf.PI) + Mathf.PI;
			position = GetCircularPosition (angle, -1);
			rot = Mathf.LerpAngle(angleDeg + 180, angleDeg, (angle - Mathf.PI) / Mathf.PI);
		}
		
		MoveConveyorObjects(entry, position, rot);
	}

	public virtual  Vector3 GetStraightLengthPosition(float offset)
	{
		return right * offset * straightLength + up * radius;
	}

	public virtual  Vector3 GetCircularPosition(float angle, int sign)
	{
		// Arc centre sits at ±0.5·straightLength along right; cos and sin trace the radius around
		// it.
		return sign * right * 0.5f * straightLength + (up * radius * Mathf.Cos (angle) + right * radius * Mathf.Sin (angle));
	}

	public virtual void MoveConveyorObjects(ConveyorAttachInfo entry, Vector3 position, float angle)
	{
		// Positions are local to this transform and converted to world space. Dummies are moved
		// through their rigidbodies, so each dummy needs one.
		entry.dummy.rigidbody.MovePosition(transform.TransformPoint(position));
		if(!rotateChildren)
			angle = 0;
		// Turns only about Z, on top of this transform's rotation; when rotateChildren is off,
		// dummies just keep that rotation.
		Vector3 eulerAngle = new Vector3(0, 0, angle);
		Quaternion rot = Quaternion.Euler(eulerAngle);
		entry.dummy.rigidbody.MoveRotation(transform.rotation * rot);
	}
#endregion
#region ITrap
	public virtual void InputOn ()
	{
		// The input flips the default: a belt that starts running stops while the input is on, and
		// one that starts stopped runs.
		running = !startRunning;
	}
	
	public virtual void InputOff ()
	{
		running = startRunning;
	}
#endregion
#region SplineController external functions
	public virtual  Vector3 GetPointA()
	{
		return pointA;
	}
	
	public virtual void SetPointA(Vector3 input)
	{
		pointA = input;
	}
	
	public virtual Vector3 GetPointB()
	{
		return pointB;
	}
	
	public virtual void SetPointB(Vector3 input)
	{
		pointB = input;
	}
	
	public virtual float GetRadius()
	{
		return radius;
	}
	
	public virtual void SetRadius(float input)
	{
		radius = input;
	}
	#endregion
	
#region Gizmos
	public virtual void  OnDrawGizmos () {
		Gizmos.DrawIcon(transform.position, "Skull And Crossbones Icon.tif");
		Gizmos.color = new Color(1, 0, 0, 1);
		Vector3 offset = Vector3.zero;
		Vector3 offset2 = Vector3.zero;
		int xory = 1;
		// A run steeper than 45° offsets the outline along x, otherwise along y. A vertical run
		// gives an infinite slope and so uses x.
		if (Mathf.Abs ((pointB.y - pointA.y) / (pointB.x - pointA.x)) > 1)
			xory = 0;
		offset[xory] = radius;
		offset2[xory] = -radius;
		Gizmos.DrawLine(pointA + offset, pointB - offset2);
		Gizmos.DrawLine(pointA - offset, pointB + offset2);
		Gizmos.DrawSphere(pointA, radius);
		Gizmos.DrawSphere(pointB, radius);
	}
	#endregion
}
