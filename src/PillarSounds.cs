/*
 * Plays the ring pillars' sounds through three FMOD instances created in Start. Update measures
 * the local player's distance to the ring's edge and maps it through falloffCurve to set volumes.
 * It starts or stops the levitate loop while the ring moves and the ground loop while it closes.
 * Duns plays the slam at most once every 5 seconds, at the volume from the last Update.
 */
using UnityEngine;
using FMOD.Studio;

public class PillarSounds : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string groundSlam = "";
    FMOD.Studio.EventInstance groundSlamInstance;

    [FMODUnity.EventRef]
    public string levitateLoop = "";
    FMOD.Studio.EventInstance levitateInstance;

    [FMODUnity.EventRef]
    public string groundLoop = "";
    FMOD.Studio.EventInstance groundInstance;
    float dunsCounter = 0f;

    public AnimationCurve falloffCurve;

    public float maxRange = 500f;
    public float maxRangeDuns = 500f;
    public float distanceMultiplier = 1f;
    public float distanceMultiplierDuns = 1f;
    public float distance = 250f;
    public bool isPlayingGround = false;
    public bool isPlayingLevitate = false;

    void Start()
    {
        groundSlamInstance = FMODUnity.RuntimeManager.CreateInstance(groundSlam);
        levitateInstance = FMODUnity.RuntimeManager.CreateInstance(levitateLoop);
        groundInstance = FMODUnity.RuntimeManager.CreateInstance(groundLoop);
    }

    public void Update()
    {
        if (!Player.localPlayer) return;

        // This is the point on the ring edge along the line from the center to the torso, treating
        // currentBlueSize as a diameter. With the center at the origin, size 200 and the torso at
        // (300,0,0), the target is (100,0,0) and the distance is 200.
        var target = TheRing.Instance.currentBluePosition + (Player.localPlayer.m_torso.transform.position - TheRing.Instance.currentBluePosition).normalized * TheRing.Instance.currentBlueSize * 0.5f;


        distance = Vector3.Distance(Player.localPlayer.m_torso.transform.position, target);
        // The distance is normalised by range before the curve lookup. A distance of 250 with
        // maxRange 500 evaluates the curve at 0.5.
        distanceMultiplier = falloffCurve.Evaluate(distance / maxRange);
        distanceMultiplierDuns = falloffCurve.Evaluate(distance / maxRangeDuns);

        // Volume is set every frame, even while a loop is stopped.
        levitateInstance.setVolume(distanceMultiplier);
        groundInstance.setVolume(distanceMultiplier);

        // The flags mark what was started, so start and stop are called only when the ring's state
        // changes.
        if(TheRing.Instance.isMoving && !isPlayingLevitate)
        {
            isPlayingLevitate = true;
            levitateInstance.start();
        }
        if(!TheRing.Instance.isMoving && isPlayingLevitate)
        {
            isPlayingLevitate = false;
            levitateInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        if (TheRing.Instance.isClosing && !isPlayingGround)
        {
            isPlayingGround = true;
            groundInstance.start();
        }
        if (!TheRing.Instance.isClosing && isPlayingGround)
        {
            isPlayingGround = false;
            groundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        // The counter runs only while a local player exists, because of the early return.
        dunsCounter += Time.deltaTime;
    }

    public void Duns()
    {
        // Calls within 5 seconds of the last slam are ignored.
        if (dunsCounter < 5f) return;
        dunsCounter = 0f;
        groundSlamInstance.setVolume(distanceMultiplierDuns);
        groundSlamInstance.start();
    }

    private void OnDestroy()
    {
        // Only the two loops are stopped. The slam instance is left as it is.
        groundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        levitateInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
}
