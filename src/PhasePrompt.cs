/*
 * Shows the phase title and subtitle; a non-empty override text takes priority over the normal
 * text. Each setter stores its value and calls Regenerate, which writes to a label only when the
 * shown text would change.
 */
using UnityEngine;
using TMPro;

public class PhasePrompt : MonoBehaviour {

    public TextMeshProUGUI title;
    public TextMeshProUGUI subtitle;

    public string titleText { get;set; }
    public string subtitleText { get;set; }
    public string overrideTitleText { get;set; }
    public string overrideSubtitleText { get;set; }

    public void DisplayTitle(string newText) {
        titleText = newText;
        Regenerate();
    }

    public void DisplaySubtitle(string newText) {
        subtitleText = newText;
        Regenerate();
    }

    public void OverrideTitle(string newText) {
        overrideTitleText = newText;
        Regenerate();
    }

    public void OverrideSubtitle(string newText) {
        overrideSubtitleText = newText;
        Regenerate();
    }

    private void Regenerate() {
        // Setting an override to null or empty falls back to titleText; the subtitle below follows
        // the same rule.
        if (!string.IsNullOrEmpty(overrideTitleText)) {
            if (title.text != overrideTitleText) {
                title.text = overrideTitleText;
            }
        } else if (title.text != titleText) {
            title.text = titleText;
        }

        if (!string.IsNullOrEmpty(overrideSubtitleText)) {
            if (subtitle.text != overrideSubtitleText) {
                subtitle.text = overrideSubtitleText;
                return;
            }
        } else if (subtitle.text != subtitleText) {
            subtitle.text = subtitleText;
        }
    }
}
