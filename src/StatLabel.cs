/*
 * Accumulates a counter. Regenerate rewrites the label and plays the "changed" trigger only when
 * the count differs from the one last shown.
 */
using TMPro;
using UnityEngine;


public class StatLabel : MonoBehaviour
{
    private const string animParamToTrigWhenMod = "changed";

    public Animator statAnimation;
    public TextMeshPro label;

    private int _count;
    private int _oldCount;

    public void Increment(int amount)
    {
        _count += amount;
    }

    public void Clear()
    {
        _count = 0;
    }

    public void Regenerate()
    {
        // A net-zero change, such as +2 then -2, shows nothing, and a starting count of 0 is never
        // written.
        if (_oldCount == _count)
            return;

        label.text = _count.ToString();
        if (statAnimation)
            statAnimation.SetTrigger(animParamToTrigWhenMod);
        _oldCount = _count;
    }
}
