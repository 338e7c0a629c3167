using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
[System.Serializable]
public class LockToRigidbody : MonoBehaviour {

    public Rigidbody targetBody;

    //If a tolerance is set, the locked body is allowed to explore this sphere, and
    //will be snapped back onto the outside of the sphere with the target's position as the sphere's center
    public float tolerance;

	public bool lockRotation;
    public bool forcePosition;

    public bool forceVelocity;

	Vector3 lastPosition;

    public LockToRigidbody()
    {
		lastPosition = new Vector3(0, 0, 0);
	}

	public virtual void Start () {
		lastPosition = targetBody.position;
	}

    public virtual void  FixedUpdate (){

        Vector3 targetVector = this.rigidbody.position - targetBody.position;

        // The body is corrected only outside the sphere. Tolerance 2 at distance 5 pulls it to 2
        // units from the target, in the same direction.
        if (targetVector.magnitude > tolerance)
        {
            Vector3 newPosition = targetBody.position + targetVector.normalized * tolerance;
            // forcePosition teleports the body. MovePosition moves it through the physics step.
            if (forcePosition)
                rigidbody.position = newPosition;
            else
                rigidbody.MovePosition(newPosition);
			
			if (!rigidbody.isKinematic) {
				// A kinematic target's velocity is taken from its move since the last step.
				if (targetBody.isKinematic && !forceVelocity)
                    rigidbody.velocity = (targetBody.position - lastPosition) / Time.deltaTime;
                else
                    rigidbody.velocity = targetBody.velocity;
            }
		}
		
		// Rotation is copied every step, even inside the tolerance.
		if (lockRotation) {
			rigidbody.MoveRotation(targetBody.rotation);
			if (!rigidbody.isKinematic)
				rigidbody.angularVelocity = targetBody.angularVelocity;
		}
		
		// Stored last, so the next step sees this step's target position.
		lastPosition = targetBody.position;
	}
}
