/*
 * Polls the TextMeshPro text every frame and triggers a ScaleJiggle when it changes. The first
 * change is ignored. After that, a numeric text jiggles +3 when it rises and -3 otherwise, while
 * non-numeric text jiggles by 10.
 */
using UnityEngine;
using TMPro;

public class AddScaleJiggleOnTextChange : MonoBehaviour
{
    ScaleJiggle scaleJiggle;
    TextMeshProUGUI text;

    string lastText;
    bool first = true;

    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        scaleJiggle = GetComponent<ScaleJiggle>();
        lastText = text.text;
    }

    void Update()
    {
        if (text.text != lastText)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                int cas;
                var trying = int.TryParse(text.text, out cas);
                int casold;
                // If the old text is not numeric, casold stays 0, so a change from "abc" to "5"
                // counts as a rise.
                var tryingold = int.TryParse(lastText, out casold);
                if (trying)
                {
                    float amountToAdd = (cas - casold) * 0.2f;
                    // Only the sign survives: going from 10 to 12 gives 0.4, which becomes 3,
                    // while 12 to 10 gives -3.
                    amountToAdd = amountToAdd > 0 ? 3 : -3;
                    scaleJiggle.AddForce(amountToAdd * 1f);
                }
                else
                {
                    scaleJiggle.AddForce(10f);
                }
            }
        }
        lastText = text.text;
    }
}
