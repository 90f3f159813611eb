using UnityEngine;

public static class TransformExtensions
{
	/* Puts the transform at the other's world position and rotation. */
	public static void AlignTo(this Transform t, Transform other)
	{
		t.position = other.position;
		t.rotation = other.rotation;
	}
}
