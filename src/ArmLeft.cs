/*
 * Carries no data or behaviour; its presence alone tags the object it sits on.
 */
using UnityEngine;

public class ArmLeft : MonoBehaviour
{
}
