/*
 * Fires the animator trigger named by paramToTrigger whenever Trigger is called.
 */
using UnityEngine;

public class TriggerAnimator : MonoBehaviour
{
    public Animator animator;
    public string paramToTrigger;

    public void Trigger()
    {
        animator.SetTrigger(paramToTrigger);
    }
}
