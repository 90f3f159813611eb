/*
 * Shows and stores an integer preference. It loads the value at Start and writes both the label
 * and PlayerPrefs after every step.
 */
using UnityEngine;
using TMPro;

public class IncrementSetting : MonoBehaviour
{
    public TextMeshProUGUI label;
    public string settingName;
    public IncrementSetting includeOtherSettingInMinMax;
    public int defaultVal;
    public int min;
    public int max;

    public int settingVal { get; set; }

    void Start()
    {
        settingVal = PlayerPrefs.GetInt(settingName, defaultVal);
        Apply();
    }

    public void Increment(int value)
    {
        settingVal += value;
        // The cap is max less the linked setting's current value, so two settings share one
        // budget: with max 6, other 2, current 3, Increment(2) gives 5, clamped to 4. A bound of
        // -1 is skipped, and min is checked last so it wins.
        int cap = max;
        if (includeOtherSettingInMinMax)
            cap -= includeOtherSettingInMinMax.settingVal;
        if (max != -1 && settingVal > cap)
            settingVal = cap;

        if (min != -1 && settingVal < min)
            settingVal = min;

        Apply();
    }

    private void Apply()
    {
        label.text = settingVal.ToString();        
        PlayerPrefs.SetInt(settingName, settingVal);
    }
}
