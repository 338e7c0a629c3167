/*
 * Each LateUpdate keeps a two-point LineRenderer stretched from this object to target. With
 * worldSpace false both points are world positions, and with it true point 0 is the local origin
 * and point 1 is the target in this transform's local space.
 */
using UnityEngine;


[System.Serializable]
public class LineFollowTarget : MonoBehaviour {

    public Transform target;

    public bool worldSpace;

    private LineRenderer line;

    public virtual void  LateUpdate (){
        // The LineRenderer is looked up on first use and cached after that.
        if (!line)
            line = (LineRenderer)GetComponent(typeof(LineRenderer));

        if (!worldSpace)
        {
            line.SetPosition(0, transform.position);
            line.SetPosition(1, target.transform.position);
        }
        else
        {
            line.SetPosition(0, new Vector3(0, 0, 0));
            line.SetPosition(1, transform.InverseTransformPoint(target.transform.position));
        }
	}

    public virtual void SetTarget(Transform t)
    {
        target = t;
    }
}
