/*
 * Counts a label from start to end over time with LeanTween easing, when playOnStart is set.
 */
using UnityEngine;
using TMPro;

public class TweenIntLabel : MonoBehaviour
{
    public TextMeshProUGUI label;
    public int start;
    public int end;
    public float time;
    public bool playOnStart;
    public LeanTweenType tweenType;

    void Start()
    {
        if(playOnStart)
        {
            Tween();
        }
    }

    void Tween(System.Action callback = null)
    {
		//Check for editor and playmode so I don't get an error if inside the menu while out of playmode.
        if(Application.isEditor && !Application.isPlaying)
			return;

        // Each tweened float is truncated to an int before display, so 2.9 shows as 2 and the
        // label only ever shows whole numbers.
        LTDescr tween = LeanTween.value(label.gameObject, delegate (float v){ UpdateLabelText(label, (int)v); }, start, end, time).setEase(tweenType);

        // The optional callback runs when the tween completes.
        if (callback != null)
            tween.setOnComplete(callback);
    }

    void UpdateLabelText(TextMeshProUGUI label, float newVal)
    {
        label.text = newVal.ToString();
    }
}
