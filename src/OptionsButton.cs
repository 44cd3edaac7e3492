/*
 * Builds one options row. Init clones a slider or arrow-selector prefab from the parent
 * OptionsInputHolder, stretches it over the row, and loads an int stored under the object's name.
 * LateUpdate watches the control, and whenever its text changes it saves the value. Saving writes
 * PlayerPrefs, reloads PDSOptions and OptionsHolder, and raises OnValueChangedE.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OptionsButton : MonoBehaviour
{

    public enum OptionsInputType
    {
        Slider, Arrows
    }
    public delegate void OnValueChanged(int value);

    public OptionsInputType inputType;

    TextMeshProUGUI valueText;

    Slider slider;

    ArrowButtons arrowButtons;

    public string[] valueNames;
    public float sliderMin;
    public float sliderMax;
    public int specificDefault;

    public InterfaceSoundHandler soundHandler;

    public event OnValueChanged OnValueChangedE;

    bool m_initialized;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// The m_initialized guard means an early call followed by the one from Start builds only one
    /// control.
    /// </summary>
    public void Init()
    {
        if (m_initialized)
        {
            return;
        }
        m_initialized = true;
        OptionsInputHolder holder = GetComponentInParent<OptionsInputHolder>();
        GameObject input = null;

        Transform valueTransform = transform.Find("Value");
        if (inputType == OptionsInputType.Arrows)
        {
            input = Instantiate(holder.arrows);
            arrowButtons = input.GetComponent<ArrowButtons>();
            arrowButtons.valueTexts = valueNames;
            // Arrow selectors sit inside the Value child, while sliders go directly under this
            // row. Either one is then stretched to fill its parent.
            input.transform.SetParent(valueTransform, false);
        }
        if (inputType == OptionsInputType.Slider)
        {
            input = Instantiate(holder.slider);
            slider = input.GetComponentInChildren<Slider>();
            slider.minValue = sliderMin;
            slider.maxValue = sliderMax;
            input.transform.SetParent(transform, false);
        }
        RectTransform rt = input.GetComponent<RectTransform>();
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        input.transform.localScale = Vector3.one;
        rt.position = GetComponent<RectTransform>().position;
        rt.sizeDelta = GetComponent<RectTransform>().sizeDelta;

        rt.localRotation = Quaternion.identity;
        if (inputType == OptionsInputType.Slider)
        {
            // Moves the slider's left edge 250 units past the parent's left edge. Arrows fill the
            // parent exactly.
            rt.offsetMin = new Vector2(-250f, 0f);
        }
        else
        {
            rt.offsetMin = new Vector2(0f, 0f);
        }
        rt.offsetMax = new Vector2(0f, 0f);
        valueText = valueTransform.GetComponent<TextMeshProUGUI>();

        // A result of -1 means no stored value, and a stored -1 is treated the same way. A
        // specificDefault of 0 counts as unset.
        int value = PlayerPrefs.GetInt(transform.name, -1);
        if (value == -1)
        {
            if (slider)
            {
                if (specificDefault != 0)
                {
                    value = specificDefault;
                }
                else
                {
                    // The midpoint is truncated, so min 0 and max 5 give (int)2.5 = 2.
                    value = (int)((sliderMax + sliderMin) * 0.5f);
                }
            }
            if (arrowButtons)
            {
                if (specificDefault != 0)
                {
                    value = specificDefault;
                }
                else
                {
                    value = 0;
                }
            }
        }
        if (arrowButtons)
        {
            // Keeps the value a valid index. For example, a stored 7 with three names becomes 2.
            value = Mathf.Clamp(value, 0, valueNames.Length - 1);
        }

        // Saving at once stores the default so the key exists on later runs, and it raises the
        // event. SetValue then raises it a second time.
        SaveValue(value);
        SetValue(value);
    }

    void LateUpdate()
    {
        if (slider)
        {
            // Comparing the text catches changes from any source, including SetValue. The saved
            // int truncates the float, so 2.7 is stored as 2 while the label shows 2.7.
            string newValue = slider.value.ToString();
            if (valueText.text != newValue)
            {
                SaveValue((int)slider.value);
                valueText.text = newValue;
            }
        }
        if (arrowButtons)
        {
            // The text returned for the current value is compared with the label. The blip plays
            // and the value is saved only when that text differs.
            string newValue = arrowButtons.SetValueAndRecieveNewText(arrowButtons.value);
            if (valueText.text != newValue)
            {
                if (soundHandler)
                {
                    soundHandler.PlayMenuBlipSound();
                }
                SaveValue(arrowButtons.value);
                valueText.text = newValue;
            }
        }
    }

    void SaveValue(int value)
    {
        PlayerPrefs.SetInt(transform.name, value);
        PlayerPrefs.Save();
        // Both option readers are refreshed after every save so that they pick up the new
        // PlayerPrefs entry.
        PDSOptions.ReadOptions();
        OptionsHolder.ReadOptions();
        if (OnValueChangedE != null)
        {
            OnValueChangedE(value);
        }
    }

    /// <summary>
    /// Only the control is updated here. Storage is handled by the next LateUpdate, which sees the
    /// changed text and saves it.
    /// </summary>
    public void SetValue(int value)
    {
        if (slider)
        {
            slider.value = value;
        }
        if (arrowButtons)
        {
            arrowButtons.value = value;
        }
        if (OnValueChangedE != null)
        {
            OnValueChangedE(value);
        }
    }
}
