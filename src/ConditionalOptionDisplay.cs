/*
 * One option row in a choice prompt. Choosing or dismissing it informs the option, removes the row
 * from its panel and destroys it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionDisplayEvent : UnityEngine.Events.UnityEvent<ConditionalOptionDisplay> { }


public class ConditionalOptionDisplay : MonoBehaviour
{
    public TextMeshProUGUI label;
    public Animator animator;
    public RectTransform rect;

    public ConditionalOptionsDisplay owner;

    [HideInInspector]
    public ConditionalOption option;

    public void Choose()
    {
        // Because this goes through Dismiss, a chosen option also receives OnDismissed, after
        // OnChosen.
        option.OnChosen(this);
        Dismiss();
    }

    public void Dismiss()
    {
        option.OnDismissed(this);
        owner.Dismissed(this);
        Destroy(gameObject);
    }

    public void FinishedDismissing()
    {
        // Skips the option's OnDismissed callback.
        owner.Dismissed(this);
        Destroy(gameObject);
    }
}
