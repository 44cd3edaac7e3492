/*
 * A component with empty Start and Update, so it tags a GameObject only by being present.
 */
using UnityEngine;

public class DeathDoorsTag : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
