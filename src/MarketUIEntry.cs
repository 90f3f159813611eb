/*
 * Plays an entry's enter or exit animation by firing the matching animator trigger.
 */
using UnityEngine;

public class MarketUIEntry : MonoBehaviour
{
    public Animator animator;

    public void Enter()
    {
        animator.SetTrigger("enter");
    }

    public void Exit()
    {
        animator.SetTrigger("exit");
    }
}
