/*
 * A selectable option stored as a ScriptableObject asset that creates its own on-screen display
 * and raises events when it is chosen or dismissed. GetDisplayInstance builds the display from the
 * prefab and links it back to the option. Subclasses hook into InitializeInstance, OnChosen and
 * OnDismissed.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Conditional Option", menuName = "Data/Options/Conditional Option")]
public class ConditionalOption : ScriptableObject
{
    public ConditionalOptionDisplay displayInstance { get; set; }
    public ConditionalOptionDisplay displayPrefab;
    public bool locked { get; set; }
    protected bool initialized = false;
    public string displayText;

    [HideInInspector]
    public OptionDisplayEvent onChosen = new OptionDisplayEvent();

    [HideInInspector]
    public OptionDisplayEvent onDismissed = new OptionDisplayEvent();

    public virtual ConditionalOptionDisplay GetDisplayInstance()
    {
        // Each call creates a new display and overwrites displayInstance, so only the latest one
        // stays referenced.
        displayInstance = Instantiate(displayPrefab);
        displayInstance.option = this;
        displayInstance.label.text = displayText;
        return displayInstance;
    }

    public virtual void InitializeInstance()
    {
        
    }

    public virtual void OnChosen(ConditionalOptionDisplay display)
    {
        // Overrides call this base, as ReturnCardEffect does, so that onChosen listeners still
        // fire.
        onChosen.Invoke(display);
    }

    public virtual void OnUpdate()
    {

    }

    public virtual void OnDismissed(ConditionalOptionDisplay display)
    {
        onDismissed.Invoke(display);
    }
}
