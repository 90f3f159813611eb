/*
 * Inspector entry that pairs a speed with its dial threshold and its label animator.
 */
using UnityEngine;

[System.Serializable]
public class SpeedInfo
{
    public Speed speed;
    public float xThreshold;
    public Animator animator;
}
