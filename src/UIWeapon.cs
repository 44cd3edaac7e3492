/*
 * Shows a weapon icon in the first child's Image, tinted activeColor when active or holsterColor
 * otherwise. Setup looks the Image up again on each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWeapon : MonoBehaviour
{
    Image m_Image;

    public Color holsterColor;
    public Color activeColor;
    
    public void Setup(Sprite icon, bool active = false)
    {
        // Set icon
        m_Image = transform.GetChild(0).GetComponent<Image>();
        m_Image.sprite = icon;

        if(active)
        {
            // Active
            m_Image.color = activeColor;
        } else
        {
            // Not active
            m_Image.color = holsterColor;
        }
    }
}
