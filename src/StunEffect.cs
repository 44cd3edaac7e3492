/*
 * Stun adds seconds of stun, capped at 6. The image fades by the curve evaluated at the remaining
 * time and hides at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class StunEffect : MonoBehaviour
{
    public Image stunImage;
    float str;
    public AnimationCurve stunCurve;

    void Start()
    {
        
    }

    void Update()
    {
        if(str > 0)
        {
            str -= Time.deltaTime;

            stunImage.enabled = true;
            stunImage.color = new Color(stunImage.color.r, stunImage.color.g, stunImage.color.b, stunCurve.Evaluate(str));
        }
        else
        {
            stunImage.enabled = false;
        }
    }

    public void Stun(float strength)
    {
        str += strength;
        // For example, 4 seconds remaining plus 3 gives 6, not 7.
        str = Mathf.Clamp(str, 0f, 6f);
    }
}
