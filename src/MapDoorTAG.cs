/*
 * OpenDoor plays the CodeAnimationTABG component on the same GameObject.
 */
using TABGPhoton.Common;
using UnityEngine;

public class MapDoorTAG : MonoBehaviour
{
    public void OpenDoor()
    {
        GetComponent<CodeAnimationTABG>().Play();
    }
}
