using UnityEngine;
using UnityEngine.UI;

public class OptionsDisplay : MonoBehaviour
{
    int m_currentDisplayIndex;
    private void Awake()
    {
        if (Display.displays.Length < 2)
        {
            //Turn off display selection
            gameObject.SetActive(false);
            return;
        }
        OptionsButton button = GetComponent<OptionsButton>();
        string[] names = new string[Display.displays.Length];

        //2. Add the display names to the Display's options button.
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = "Display " + (i + 1);
        }
        button.valueNames = names;

        //3. Make the CurrentDisplayIndex push changes to the button's index.
        button.OnValueChangedE += (int index) =>
        {
            m_currentDisplayIndex = index;
        };

    }
    public int CurrentDisplayIndex
    {
        get
        {
            return m_currentDisplayIndex;
        }
    }
    void OnDisplayIndexChanged(int index)
    {
        m_currentDisplayIndex = index;
    }
}
