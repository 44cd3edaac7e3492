/*
 * Plays FMOD one-shot sounds for a bullet. When the bullet starts, a fly-by swosh may play near
 * the local player's camera; on a hit, a surface sound is chosen by material ID. The swosh is
 * predicted once from the MoveTransform start force and gravity. A coroutine then plays it at the
 * moment and place the bullet should pass the camera.
 */
using FMODUnity;
using System.Collections;
using UnityEngine;

public class BulletHitSfx : MonoBehaviour
{
    [EventRef]
    public string Swosh;

    [EventRef]
    public string Ground;

    [EventRef]
    public string Stone;

    [EventRef]
    public string Wood;

    [EventRef]
    public string Metal;

    [EventRef]
    public string Meat;

    [EventRef]
    public string Water;

    [EventRef]
    public string Asphalt;

    /// <summary>
    /// Supplies startForce and gravity for the flight prediction; Start only tries a swosh when
    /// this is present.
    /// </summary>
    private MoveTransform moveTrans;

    private void Start()
    {
        this.moveTrans = base.GetComponent<MoveTransform>();
        if (this.moveTrans && this.Swosh != string.Empty && Player.localPlayer)
        {
            this.PlaySwosh();
        }
    }

    private void Update()
    {
    }

    public void PlaySwosh()
    {
        Vector3 position = Player.localPlayer.m_playerCamera.transform.position;
        // This is the angle between the bullet's forward and the direction to the camera. Over 30
        // degrees the shot is not heading toward the player, so no swosh plays.
        float angleToCamera = Vector3.Angle(position - base.transform.position, base.transform.forward);
        if (angleToCamera > 30f)
        {
            return;
        }
        float cameraDistance = Vector3.Distance(position, base.transform.position);
        // Within 2 units the bullet is already at the camera, so it is skipped.
        if (cameraDistance < 2f)
        {
            return;
        }
        // Projects a point along the launch direction at the camera's distance; e.g. with the
        // camera 40 units away, the point lies 40 units down the flight line. If that point is
        // more than 10 units from the camera, the shot passes too far away to be heard.
        Vector3 projectedPoint = base.transform.position + base.transform.TransformDirection(this.moveTrans.startForce).normalized * cameraDistance;
        float missDistance = Vector3.Distance(projectedPoint, position);
        if (missDistance > 10f)
        {
            return;
        }
        // Travel time is distance over launch speed: 40 units at speed 200 gives 0.2 s. The drop
        // 0.5·g·t² then lowers the play point, about 0.2 units with gravity 9.81.
        float time = cameraDistance / this.moveTrans.startForce.magnitude;
        float gravity = this.moveTrans.gravity;
        float drop = time * time * gravity * 0.5f;
        base.StartCoroutine(this.PlaySwoshAfterDelay(time, projectedPoint + Vector3.down * drop));
    }

    private IEnumerator PlaySwoshAfterDelay(float time, Vector3 playPosition)
    {
        yield return new WaitForSeconds(time);
        RuntimeManager.PlayOneShot(this.Swosh, playPosition);
        yield break;
    }

    /// <summary>
    /// Material IDs 0 to 6 map to Ground, Stone, Wood, Metal, Meat, Water and Asphalt; any other ID
    /// plays nothing.
    /// </summary>
    public void PlaySound(int hitMaterialID, Vector3 playPosition)
    {
        switch (hitMaterialID)
        {
            case 0:
                RuntimeManager.PlayOneShot(this.Ground, playPosition);
                break;
            case 1:
                RuntimeManager.PlayOneShot(this.Stone, playPosition);
                break;
            case 2:
                RuntimeManager.PlayOneShot(this.Wood, playPosition);
                break;
            case 3:
                RuntimeManager.PlayOneShot(this.Metal, playPosition);
                break;
            case 4:
                RuntimeManager.PlayOneShot(this.Meat, playPosition);
                break;
            case 5:
                RuntimeManager.PlayOneShot(this.Water, playPosition);
                break;
            case 6:
                RuntimeManager.PlayOneShot(this.Asphalt, playPosition);
                break;
        }
    }
}
