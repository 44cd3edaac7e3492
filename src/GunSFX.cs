/*
 * Plays FMOD one-shot events for a gun from event paths set in the inspector. Shot sounds play at
 * a position the caller passes, such as the muzzle, and the rest play at the gun's own position.
 */
using UnityEngine;

public class GunSFX : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string shootSound;

    [FMODUnity.EventRef]
    public string reloadSound;

    [FMODUnity.EventRef]
    public string pickupSound;

    [FMODUnity.EventRef]
    public string emptySound;

    [FMODUnity.EventRef]
    public string dropSound;

    [FMODUnity.EventRef]
    public string holsterSound;

    [FMODUnity.EventRef]
    public string supressedSound;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Gun passes the current shoot position here, so the sound follows any muzzle attachment.
    /// </summary>
    public void PlayShootSound(Vector3 playPos)
    {
        FMODUnity.RuntimeManager.PlayOneShot(shootSound, playPos);
    }

    public void PlayReloadSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(reloadSound, transform.position);
    }

    public void PlayPickupSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(pickupSound, transform.position);
    }

    public void PlayEmptySound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(emptySound, transform.position);
    }

    public void PlayDropSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(dropSound, transform.position);
    }

    public void PlayHolsterSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(holsterSound, transform.position);
    }

    /// <summary>
    /// Used instead of PlayShootSound when a suppressor attachment is present.
    /// </summary>
    public void PlaySupressedSound(Vector3 playPos)
    {
        FMODUnity.RuntimeManager.PlayOneShot(supressedSound, playPos);
    }
}
