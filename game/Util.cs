using UnityEngine;
using System.Collections;

/// <summary>
/// Shared helpers: hierarchy searches, the debug switch, stats addresses and what a collider
/// belongs to (a live knight or a corpse).
/// </summary>
public static class Util {
	
	// Depth first through every descendant, inactive ones included; null when none has the name.
	public static Transform FindChildRecursive(Transform parent, string name) {
		foreach(Transform child in parent) {
			if(child.name == name)
				return child;
			Transform found = FindChildRecursive(child, name);
			if(found)
				return found;
		}
		return null;
	}
	
	// Every descendant with the name, in depth first order.
	public static ArrayList FindChildrenRecursive(Transform parent, string name) {
		ArrayList found = new ArrayList();
		AddChildrenRecursive(parent, name, found);
		return found;
	}
	
	static void AddChildrenRecursive(Transform parent, string name, ArrayList found) {
		foreach(Transform child in parent) {
			if(child.name == name)
				found.Add(child);
			AddChildrenRecursive(child, name, found);
		}
	}
	
	// Debug keys and development reports only in the editor; a normal run sends the real stats.
	public static bool InDebugMode() {
		return Application.isEditor;
	}
	
	// The stats service's address comes from the STATS_URL setting, by default this machine.
	public static string GetURL(string page) {
		string baseUrl = System.Environment.GetEnvironmentVariable("STATS_URL");
		if(string.IsNullOrEmpty(baseUrl))
			baseUrl = "http://127.0.0.1:8090/";
		if(!baseUrl.EndsWith("/"))
			baseUrl += "/";
		return baseUrl + page;
	}
	
	// A part of a knight: the object or one of its parents has a KnightController.
	public static bool IsKnight(Component c) {
		return FindUp(c.transform, typeof(KnightController)) != null;
	}
	
	// A part of a dead body: the object or one of its parents has a CorpseController.
	public static bool IsCorpse(Component c) {
		return FindUp(c.transform, typeof(CorpseController)) != null;
	}
	
	public static bool IsKnightOrCorpse(Component c) {
		return IsKnight(c) || IsCorpse(c);
	}
	
	// A knight whose death is under way (between its death and its respawn).
	public static bool IsKnightDying(Component c) {
		KnightDeaths deaths = FindUp(c.transform, typeof(KnightDeaths)) as KnightDeaths;
		return deaths != null && deaths.IsDying();
	}
	
	// The object holding the whole body a part belongs to (its corpse or knight), else the root.
	public static GameObject GetParent(GameObject part) {
		Component body = FindUp(part.transform, typeof(CorpseController));
		if(!body)
			body = FindUp(part.transform, typeof(KnightController));
		return body ? body.gameObject : part.transform.root.gameObject;
	}
	
	static Component FindUp(Transform t, System.Type type) {
		for(; t; t = t.parent) {
			Component found = t.GetComponent(type);
			if(found)
				return found;
		}
		return null;
	}
}
