/*
 * A component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class ZoomView : MonoBehaviour
{
	void Start ()
    {
	}
	
	void Update ()
    {
		
	}
}
