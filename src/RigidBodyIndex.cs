/*
 * Stores a byte index that is set through Init and can be read by other code.
 */
using UnityEngine;

public class RigidBodyIndex : MonoBehaviour
{
    public byte Index { get; private set; }

    public void Init (byte i)
    {
        Index = i;
    }
}
