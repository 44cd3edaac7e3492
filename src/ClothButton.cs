/*
 * Go toggles the ColorMenu for this button's gear type. It sends the menu to targetToSend, or to
 * otherTargetToSend when the parent FloatyButton reports isTooHighUp. Both references are found in
 * Start, so Go relies on Start having run.
 */
using UnityEngine;

public class ClothButton : MonoBehaviour
{
    public Transform targetToSend;

    public Transform otherTargetToSend;

    public Gear.GearType m_gearType;

    private ColorMenu colorMenu;

    private FloatyButton floaty;

    private void Start()
    {
        this.floaty = base.GetComponentInParent<FloatyButton>();
        this.colorMenu = this.transform.root.GetComponentInChildren<ColorMenu>();
    }

    public void Go()
    {
        Transform targetTransform = this.targetToSend;
        if (this.floaty.isTooHighUp)
        {
            targetTransform = this.otherTargetToSend;
        }
        this.colorMenu.AttachMenu(targetTransform, this.m_gearType);
    }
}
