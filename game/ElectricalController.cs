/*
 * Runs a switchable electrical source: while on, a knight entering its trigger is turned into a
 * body, and that body's child named Platform is linked both ways into this object's conductor
 * network. StartCurrent and StopCurrent switch the conductor, the LineRenderer and the trigger
 * together, and InputOn and InputOff choose between them from startAsStopped.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Trap Scripts/Electrical Controller")]
public class ElectricalController : Controller, ITrap {
	// public
	public bool startAsStopped = true;
	
	// private
	private LineRenderer lightning;
	private ElectricConductor directCurrent;
	private Collider trigger;
	
	public virtual void Awake (){
		lightning = (LineRenderer)GetComponent(typeof(LineRenderer));
		directCurrent = (ElectricConductor)GetComponent(typeof(ElectricConductor));
		trigger = (Collider)GetComponent(typeof(Collider));

		// The initial state is set only after the three lookups above, because both branches use
		// all three components.
		if (startAsStopped)
			StopCurrent();
		else
			StartCurrent();
	}
	
	public virtual void OnTriggerEnter (Collider hit){
		// Objects already in this conductor's list are skipped, so the same link is never added
		// twice.
		if (directCurrent.ConnectedToObject(hit.gameObject))
			return;
		
    Transform body = directCurrent.Electrocute(hit.transform);

		if (!Util.IsKnight(hit))
			return;

    GameObject platform = null;
		foreach (Transform child in body) {
	    if (child.gameObject.name == "Platform") {
	    	platform = child.gameObject;
				break;
	    }
		}

	  ElectricConductor conductor = platform && 
	    platform.GetComponent(typeof(ElectricConductor)) ? 
	    (ElectricConductor)platform.GetComponent(typeof(ElectricConductor)) : null;
		
		if (conductor) {
			directCurrent.AddToArray(platform);
			conductor.AddToArray(gameObject);
			
			print("Adding new conductor, power = " + conductor.CheckForSource() + " and number of links is " + conductor.connectedConductors.Count);
		}
	}
	
	public virtual void StartCurrent (){
		directCurrent.enabled = true;
		lightning.enabled = true;
    trigger.enabled = true;
	}
	
	public virtual void StopCurrent (){
		directCurrent.enabled = false;
		lightning.enabled = false;
    trigger.enabled = false;
	}
	
	/// <summary>
	/// startAsStopped inverts the input: when true, input on starts the current, and when false,
	/// input on stops it.
	/// </summary>
	public override void InputOn (){
		if (startAsStopped) StartCurrent();
		else StopCurrent();
	}
	
	public override void InputOff (){
		if (startAsStopped) StopCurrent();
		else StartCurrent();
	}
}
