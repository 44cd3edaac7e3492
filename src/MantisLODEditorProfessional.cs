/*
 * Empty MonoBehaviour; it can be attached as a component but adds no fields or behavior.
 */
using UnityEngine;

public class MantisLODEditorProfessional : MonoBehaviour
{
}
