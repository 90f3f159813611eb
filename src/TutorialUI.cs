/*
 * Narrator panel. InitializeInstance stores the text and wires the acknowledge button, and
 * FinishedOpening starts the typewriter. Close posts the text to chat and plays the close
 * animation, and FinishedClosing destroys the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Photon.Pun;

public class TutorialUI : MonoBehaviour
{
    private const float speakInterval = .01f;

    public TextMeshProUGUI speech;
    public RawImage speakerImage;
    public Animator animator;
    public Button acknowledgeButton;

    public string spokenText;

    private int textIndex;

    public void InitializeInstance(string text)
    {
        acknowledgeButton.onClick.AddListener(Close);

        spokenText = text;
    }

    public void FinishedOpening()
    {
        StartCoroutine(Speak());
    }

    public void Close()
    {
        Scene.data.chat.Add(spokenText, Player.current);
        print("Closing " + name);
        animator.SetTrigger("Close");
    }

    public void FinishedClosing()
    {
        Destroy(gameObject);
    }

    IEnumerator Speak()
    {
        // An empty text ends the loop at once.
        while (textIndex != spokenText.Length)
        {
            textIndex++;

            // Reveals a rich-text tag whole so markup never shows half-typed. For "a<b>c", step
            // one lands on '<' and jumps to 4, showing "a<b>"; step two shows all five characters.
            // A '<' that no '>' closes shows the rest of the text.
            if(textIndex < spokenText.Length && spokenText[textIndex] == '<')
            {
                textIndex = spokenText.IndexOf('>', textIndex + 1) + 1;
                if (textIndex == 0) textIndex = spokenText.Length;
            }

            speech.text = spokenText.Substring(0, textIndex);

            yield return new WaitForSeconds(speakInterval);
        }
    }
}
