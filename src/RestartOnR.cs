/*
 * Declares a component that has no fields or methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartOnR : MonoBehaviour
{
}
