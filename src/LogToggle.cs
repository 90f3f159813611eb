/*
 * Cycles a log panel through Off, Preview and On on each click. It drives the animator's "Visible"
 * flag, shows the matching state image, asks the layout to rebuild, then notifies subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogToggle : MonoBehaviour
{
    public Animator animator;
    public Image image;
    public LogLayout layout;
    public Image[] stateImages;
    /// <summary>
    /// Its integer value indexes stateImages, so that array needs one slot per state, in enum
    /// order.
    /// </summary>
    public ToggleState toggleState { get; set; }

    public void OnClicked()
    {
        // With more than one entry the panel first opens as a preview; with one entry or none it
        // goes straight to On.
        if(toggleState == ToggleState.Off) 
        {
            animator.SetBool("Visible", true);
            if(layout.entriesCount > 1)
            {
                toggleState = ToggleState.Preview;
            }
            else
            {
                toggleState = ToggleState.On;
            }    
        }
        else if(toggleState == ToggleState.Preview)
        {
            toggleState = ToggleState.On;
            // Moving from Preview to On puts the layout's target Y back to zero.
            layout.targetY = 0;
        }
        else if(toggleState == ToggleState.On)
        {
            animator.SetBool("Visible", false);
            toggleState = ToggleState.Off;
        }
        RegenerateStateImages();

        if(layout.gameObject.activeInHierarchy) //Regenerating while inactive will cause error.
            layout.StartCoroutine(layout.WaitAndRegenerate());

        OnSwitchedToState(toggleState);
    }

    private void RegenerateStateImages()
    {
        foreach (Image img in stateImages)
            img.gameObject.SetActive(false);

        Image current = stateImages[(int)toggleState];

        // A null slot is allowed; that state then shows no image.
        if (current)
            current.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs after the images and layout have been updated, so overrides see the new state already
    /// applied.
    /// </summary>
    protected virtual void OnSwitchedToState(ToggleState newState)
    {

    }

    public enum ToggleState { Off, Preview, On }
}
