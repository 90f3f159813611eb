/*
 * Each frame, copies the target's rotation with a fixed Euler offset; without a target it keeps
 * its rotation.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public Transform target;

    public Vector3 adjustment;

	void Update ()
    {
        if(target)
        {
            transform.rotation = target.rotation * Quaternion.Euler(adjustment);
        }
	}
}
