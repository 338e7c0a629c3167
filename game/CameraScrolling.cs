using UnityEngine;

/// <summary>
/// Keeps the main camera on the knight (tag "Player"). The knight moves freely inside a box
/// (bounds) around the point the camera looks at; leaving it drags that point along, and the
/// camera eases after the point. The "Shake" message shakes the camera; while lockCamera is set
/// (the pause menu) it holds still.
/// </summary>
[System.Serializable]
[AddComponentMenu("Scripts/Camera Scripts/Camera Scrolling")]
public class CameraScrolling : MonoBehaviour {
	public float distance = 15f;
	public float heightOffset = 2f;
	// Half the width and half the height of the box the knight moves in without moving the camera.
	public Vector2 bounds = new Vector2(2f, 1.5f);
	public float smoothTime = 0.3f;
	public float shakeMagnitude = 0.4f;
	public float shakeDuration = 0.5f;
	
	public bool lockCamera = false;
	
	Transform target;
	Vector3 focus;
	float velocityX, velocityY;
	float shakeTimeLeft;
	Vector3 shakeOffset = Vector3.zero;
	
	public virtual void Start() {
		ResetBounds();
	}
	
	public virtual void LateUpdate() {
		if(lockCamera)
			return;
		
		// The shake is kept apart from the followed position, so it never builds up in it.
		Vector3 position = transform.position - shakeOffset;
		
		if(FindTarget()) {
			Vector3 knight = target.position;
			focus.x = Mathf.Clamp(focus.x, knight.x - bounds.x, knight.x + bounds.x);
			focus.y = Mathf.Clamp(focus.y, knight.y - bounds.y, knight.y + bounds.y);
			position.x = Mathf.SmoothDamp(position.x, focus.x, ref velocityX, smoothTime);
			position.y = Mathf.SmoothDamp(position.y, focus.y + heightOffset, ref velocityY, smoothTime);
			position.z = knight.z - distance;
		}
		
		shakeOffset = Vector3.zero;
		if(shakeTimeLeft > 0) {
			shakeTimeLeft -= Time.deltaTime;
			// Fades from full strength to nothing over the shake's duration.
			Vector2 jolt = Random.insideUnitCircle * shakeMagnitude * Mathf.Clamp01(shakeTimeLeft / shakeDuration);
			shakeOffset = new Vector3(jolt.x, jolt.y, 0);
		}
		
		transform.position = position + shakeOffset;
	}
	
	public virtual void Shake(ShakeStyle style) {
		if(style == ShakeStyle.Omni)
			shakeTimeLeft = shakeDuration;
	}
	
	// Centres the box on the knight, e.g. after a respawn far from where he died.
	public virtual void ResetBounds() {
		if(FindTarget())
			focus = target.position;
	}
	
	// Drops the camera's motion: its easing speed and any shake under way.
	public virtual void ResetAttributes() {
		velocityX = 0;
		velocityY = 0;
		shakeTimeLeft = 0;
		transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;
	}
	
	bool FindTarget() {
		if(!target) {
			GameObject knight = GameObject.FindWithTag("Player");
			if(knight) {
				target = knight.transform;
				focus = target.position;
			}
		}
		return target != null;
	}
}
