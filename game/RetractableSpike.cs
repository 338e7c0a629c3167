/*
 * Spike trap that pins qualifying knights or corpses entering its trigger by sending
 * AttachBodyToSpike when extended, and only records them in triggerContacts while retracted.
 * Changing state either releases every registered attached body or pins the recorded contacts
 * still present, and mirrors the state into the animator's Extended flag. InputOn and InputOff set
 * the state relative to startRetracted.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Traps/Retractable Spike")]
[RequireComponent (typeof(BoxCollider), typeof(Rigidbody))]

public class RetractableSpike : MonoBehaviour, ITrap {
    public bool startRetracted;
	
	private bool ignoreCollisions;
	
	private List<Transform> attachedObjects = new List<Transform>();
	private List<Transform> triggerContacts = new List<Transform>();
	
	float extensionPosition = 1;
	
	float originalSpikeHeight;
	
	bool retracted;
	
	Rigidbody rb;
	BoxCollider c;
	
	Animator anim;

    public void Awake()
    {
        rb	= rigidbody;
        c	= collider as BoxCollider;
		
		anim = (Animator) GetComponent(typeof(Animator));
		
		ignoreCollisions = startRetracted;
		
		retracted = startRetracted;
		anim.SetBool("Extended", !startRetracted);
    }

    public void OnTriggerEnter(Collider hit)
	{
		// Accepts knights or corpses that are not dying and whose object name lacks "00";
		// OnTriggerExit uses the same test, so contacts leave the list under the same rule.
		if(Util.IsKnightOrCorpse(hit.transform) 
			&& !(hit.gameObject.name.Contains("00"))
			&& !Util.IsKnightDying(hit.transform))
		{
			Transform other = hit.transform;
			
			if(!ignoreCollisions)
			{
				// Attach victim to spike
				other.SendMessage("AttachBodyToSpike", transform, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				if(!triggerContacts.Contains(other))
				{
					// Keep track of the transform that's triggering this
					triggerContacts.Add(other);
				}
			}
		}
	}

    public void OnTriggerExit(Collider hit)
	{
		if(Util.IsKnightOrCorpse(hit.transform) 
			&& !(hit.gameObject.name.Contains("00"))
			&& !Util.IsKnightDying(hit.transform))
		{
			Transform other = hit.transform;
			triggerContacts.Remove(other);
		}
	}
	
	// We record the attached body objects here
	public void RegisterAttachedObject (Transform attachedObject)
	{
		attachedObjects.Add(attachedObject);
	}

	public void UpdateRetraction(){
		if(retracted) Retract(); else Extract();
		
		// ignoreCollisions follows retracted, so new entries are pinned only while the spike is
		// extended.
		ignoreCollisions = retracted;
		
		anim.SetBool("Extended", !retracted);
	}

    public void Retract()
	{
		// Free all attached objects
		foreach(Transform obj in attachedObjects)
		{
			// Destroyed bodies test false and are skipped.
			if(obj)
			{
				obj.SendMessage("DetachBodyFromSpike");
			}
		}
		
		attachedObjects.Clear();
	}

    public void Extract()
	{
		// Attach current trigger contacts to spike
		foreach(Transform obj in triggerContacts.ToArray())
		{

            if(obj)
			{
				obj.SendMessage("AttachBodyToSpike", transform, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				// Removing during the loop works because it walks a ToArray copy; destroyed
				// transforms are dropped from the contact list here.
				triggerContacts.Remove(obj);
			}
		}
	}

    public void InputOn ()
    {
        // Input moves the spike away from its start state and InputOff returns it there; for
        // example, startRetracted true gives an extended spike on input.
        retracted = !startRetracted;
        UpdateRetraction ();
    }

    public void InputOff ()
    {
        retracted = startRetracted;
        UpdateRetraction ();
    }


}
