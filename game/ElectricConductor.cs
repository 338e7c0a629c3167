using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Trap Scripts/Electrocuter")]
public class ElectricConductor : MonoBehaviour {
	/// <summary>
	/// Links are stored both ways: each side of a contact adds the other.
	/// </summary>
	public ArrayList connectedConductors;
	/// <summary>
	/// Set only while CheckForSource runs on this node, so cycles in the network are not walked
	/// forever.
	/// </summary>
	public bool visitedInSearch;
			
	public ElectricConductor (){
		connectedConductors = new ArrayList();
	}
	
	public virtual void Start (){
		
	}
	
	// if this script on a green cord attaches to a blue cord, kill knights
	public virtual void OnCollisionEnter(Collision hit){
		// A knight is turned into a body first, so the link below is made with the body's
		// conductor and not the knight.
		Transform body = Electrocute(hit.transform);
		
		ElectricConductor otherConductor = null;
		if (body)
			otherConductor = (ElectricConductor)body.GetComponentInChildren(typeof(ElectricConductor));
		else
			otherConductor = (ElectricConductor)hit.gameObject.GetComponentInChildren(typeof(ElectricConductor));
		
		// if is electric conductor and isn't already attached
		if (otherConductor && !ConnectedToObject(otherConductor.gameObject)){
			// Both ends record the link so either side can walk the network.
			AddToArray(otherConductor.gameObject);
			otherConductor.AddToArray(gameObject);
			
			print("Adding new conductor, power = " + otherConductor.CheckForSource() + " and number of links is " + otherConductor.connectedConductors.Count);
		}
	}
	
	public virtual void OnCollisionExit(Collision hit){
		ElectricConductor conductor = (ElectricConductor)hit.gameObject.GetComponentInChildren(typeof(ElectricConductor));
		// Only the link this side holds is removed; the other side keeps its own entry until
		// its own exit fires.
		if (conductor && ConnectedToObject(conductor.gameObject))
			RemoveFromArray(conductor.gameObject);
	}
	
	// returns whether the given GO is currently connected to this conductor
	public virtual bool ConnectedToObject(GameObject obj) {
		for (int i = 0; i < connectedConductors.Count; i++) 
			if (connectedConductors[i] == obj)
				return true;
		
		return false;
	}
	
	
	public virtual void AddToArray (GameObject hit){	//the number of links(connections) with other objects
		connectedConductors.Add(hit);
	}
	
	public virtual void RemoveFromArray(GameObject hit) {
		connectedConductors.Remove(hit);
	}
	
	/// <summary>
	/// Depth-first search through linked conductors for an enabled ElectricalController. Visited
	/// flags are cleared on the way out, so every call starts clean.
	/// </summary>
	public virtual bool CheckForSource() {		//is the cord connected to a source?
		ElectricalController meatSource = (ElectricalController)GetComponentInChildren(typeof(ElectricalController));
		
		if (meatSource && meatSource.enabled) {
			print("Visited source!");
			return true;
		}
		
		print("Visiting node with " + connectedConductors.Count + " links");
		
		visitedInSearch = true;
		
		foreach(GameObject linkedObject in connectedConductors) {
			ElectricConductor linkedConductor = (ElectricConductor)linkedObject.GetComponentInChildren(typeof(ElectricConductor));
			
			if (!linkedConductor) {
				print("PROBLEM: Non-conductor added to electrical network!");
				continue;
			}
				
			if (linkedConductor.visitedInSearch)
				continue;
				
			if (linkedConductor.CheckForSource()){
				// The flag is cleared before the early return too, or the node would stay marked
				// for later searches.
				visitedInSearch = false;
				return true;
			}
		}
		
		visitedInSearch = false;
		return false;
	}
	
	public virtual Transform Electrocute(Transform hit) {		//kills players connected to the electrical source
		if (!Util.IsKnight(hit))
			return null;
		
		// Get the knightdeaths file
		KnightDeaths kd = (KnightDeaths)hit.GetComponent(typeof(KnightDeaths));
		if (kd) {

			// Make them leave a body
			Transform body = kd.OnDeathLeaveBody();
			if (!body)
				return null;
			// Kinematic so the body stays where it died, still touching the conductors.
			body.rigidbody.isKinematic = true;
			((ElectricConductor)body.GetComponentInChildren(typeof(ElectricConductor))).enabled=true;
			return body;
		}
		return null;
	}
}
