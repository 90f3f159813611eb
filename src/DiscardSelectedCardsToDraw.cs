/*
 * Keeps the option's label showing how many cards the close-up is examining, refreshed on every
 * examine and dismiss from initialization on, with no phase or turn check; displayInstance must
 * exist whenever either event fires.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Discard Selected Cards To Draw", menuName = "Data/Options/Discard Selected Cards To Draw")]
public class DiscardSelectedCardsToDraw : ConditionalOption
{
    public override void InitializeInstance()
    {
        Player.current.hand.cardCloseUp.examineEvent.AddListener(CardExamined);
        Player.current.hand.cardCloseUp.dismissEvent.AddListener(CardDismissed);
    }

    private void CardDismissed(CloseUp closeUp, CardDisplay card)
    {
        displayText = "Discard / draw " + Player.current.hand.cardCloseUp.examiningCards.Count + " cards";
        displayInstance.label.text = displayText;
    }

    private void CardExamined(CloseUp closeUp, CardDisplay card)
    {
        displayText = "Discard / draw " + Player.current.hand.cardCloseUp.examiningCards.Count + " cards";
        displayInstance.label.text = displayText;
    }
}
