/*
 * Has no behaviour; its type alone marks the object it sits on.
 */
using UnityEngine;

public class LeftHandPos : MonoBehaviour
{
    public LeftHandPos()
    {
    }
}
