/*
 * Panel that lists option rows for a card. Display shows the panel, asks the option for its row
 * and parents that row under the layout. Rows leave through Dismissed, which hides the panel once
 * none remain. While the panel is active, it updates each shown option every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionalOptionsDisplay : MonoBehaviour
{
    [HideInInspector]
    public List<ConditionalOptionDisplay> _displaying = new List<ConditionalOptionDisplay>();

    public RectTransform layout;
    public CardDisplay owner;

    public void Display(ConditionalOption option)
    {
        gameObject.SetActive(true);

        if (option == null)
        {
            print("Being given a null option to display on options display " + name);
        }

        ConditionalOptionDisplay inst = option.GetDisplayInstance();

        if(inst == null)
        {
            print("No display instance from option " + option.name);
        }

        inst.owner = this;
        // false keeps the row's local layout values instead of its world position.
        inst.rect.SetParent(layout, false);
        _displaying.Add(inst);
    }

    public void Dismiss(ConditionalOption optionToDismiss)
    {
        for(int i = 0; i < _displaying.Count; i++)
        {
            if(_displaying[i].option == optionToDismiss)
            {
                _displaying[i].Dismiss();
                break;
            }
        }
    }

    public void DismissAll()
    {
        // Walks backwards because each Dismiss removes its row through Dismissed. The bounds check
        // skips indexes that are gone if the list shrank by more than one.
        for(int i = _displaying.Count - 1; i >= 0; i--)
        {
            if (i < _displaying.Count)
                _displaying[i].Dismiss();
        }
        _displaying = new List<ConditionalOptionDisplay>();
    }

    public void Dismissed(ConditionalOptionDisplay display)
    {
        _displaying.Remove(display);
        if(_displaying.Count == 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        foreach(ConditionalOptionDisplay display in _displaying)
        {
            display.option.OnUpdate();
        }
    }
}
