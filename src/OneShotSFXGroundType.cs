/*
 * Chooses one of seven inspector-set FMOD event paths by a surface material index and plays it
 * once at a given position.
 */
using UnityEngine;

public class OneShotSFXGroundType : MonoBehaviour {

    [FMODUnity.EventRef]
    public string Ground;
    [FMODUnity.EventRef]
    public string Stone;
    [FMODUnity.EventRef]
    public string Wood;
    [FMODUnity.EventRef]
    public string Metal;
    [FMODUnity.EventRef]
    public string Meat;
    [FMODUnity.EventRef]
    public string Water;
    [FMODUnity.EventRef]
    public string Asphalt;

    public void PlaySound(int hitMaterialID, Vector3 playPosition) {
        // IDs run from 0 to 6 in field order. Any other value, such as 7 or -1, falls through the
        // switch and plays nothing.
        switch (hitMaterialID) {
            case 0: //Ground
                FMODUnity.RuntimeManager.PlayOneShot(Ground, playPosition);
                break;
            case 1: //Stone
                FMODUnity.RuntimeManager.PlayOneShot(Stone, playPosition);
                break;
            case 2: //Wood
                FMODUnity.RuntimeManager.PlayOneShot(Wood, playPosition);
                break;
            case 3: //Metal
                FMODUnity.RuntimeManager.PlayOneShot(Metal, playPosition);
                break;
            case 4: //Meat
                FMODUnity.RuntimeManager.PlayOneShot(Meat, playPosition);
                break;
            case 5: //Water
                FMODUnity.RuntimeManager.PlayOneShot(Water, playPosition);
                break;
            case 6: //Asphalt
                FMODUnity.RuntimeManager.PlayOneShot(Asphalt, playPosition);
                break;
        }
    }

}
