/*
 * Runs a play zone made of two rings: a white ring that marks the next zone and a blue ring that
 * travels toward it. NextRing raises the ring index, places a new white ring inside the current
 * one using random samples and ground raycasts, and tells the ring effect. StartMoving gives the
 * white ring to the blue ring as its target. Update then moves and scales the blue ring along a
 * spring-smoothed curve, and StopRing runs when the travel time is used up. SyncRing and SyncTime
 * overwrite the index, white ring and travel time with values supplied from outside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TheRing : MonoBehaviour
{
    public Transform white;
    public Transform blue;
    public float[] ringSizes;
    public float[] ringSpeeds;
    public float[] ringTimes;
    public AnimationCurve ringCurve;
    public Vector3 currentBluePosition;
    public float currentWhiteSize;
    public Vector3 currentWhiteRingPosition;


    /// <summary>
    /// Index into ringSpeeds, ringSizes and ringTimes; it starts at 4 and only NextRing and
    /// SyncRing change it.
    /// </summary>
    public int currentRingID = 4;
    public float currentBlueSize = 9000f;

    //Move ring variables
    private Vector3 startPosition;
    private Vector3 endPosition;
    private Vector3 startScale;
    private Vector3 endScale;
    /// <summary>
    /// Seconds since the last GiveBlueTarget. It keeps growing after the ring stops, which is what
    /// lets ratioToGo in Update pass 1 and later 3.
    /// </summary>
    public float timeTravelled;
    public float betweenRingCounter;
    public float baseTimeToTravel = 200f;
    [HideInInspector]
    public float timeToTravel = 200f;
    [HideInInspector]
    public float timeBetweenRings = 200f;
    /// <summary>
    /// Spring state: FixedUpdate pulls percentagePosition toward percentageDone through this
    /// velocity.
    /// </summary>
    private float percentageVelocity;
    public float percentagePosition;
    public float percentageDone;
    public bool isClosing;
    private bool hasStarted;
    public LayerMask groundMask;
    private RingEffect ringGate;
    public bool isMoving;
    public bool isPlayingMoveSound;
    Action m_OnRingUpdatedAction;
    Action m_OnRingStartedMovingAction;
    Action m_OnRingSyncAction;
    public float RingBaseTime
    {
        get { return baseTimeToTravel; }
    }

    public static TheRing Instance;
    /// <summary>
    /// Seconds since the last outside-ring check; it only counts while hasStarted is set.
    /// </summary>
    float endGameCheckingTimer;
    public Transform ringHotSpots;

    // Use this for initialization
    private void Awake()
    {
        timeBetweenRings = ringTimes[0];
        Instance = this;
        ringGate = this.GetComponentInChildren<RingEffect>();
        // Scratch object that GetNewRingPosition uses as a movable frame for local/world
        // conversions, so it must exist before NextRing or SetRingSize run.
        transformHelper = new GameObject("RingHelper");
    }


    private void FixedUpdate()
    {
        if (hasStarted == false)
        {
            return;
        }
        // Damped spring stepped at the fixed rate: velocity gains the gap between target and
        // position, then loses 15%. For example, done 0.5, position 0.4 and velocity 0 give 0.1,
        // then 0.085 after damping.
        percentageVelocity += (percentageDone - percentagePosition);
        percentageVelocity *= .85f;
    }

    private void Update()
    {
        // Editor-only shortcuts: key 0 advances the ring and key 9 starts the blue ring moving.
        if (Application.isEditor && Input.GetKeyDown(KeyCode.Alpha0))
        {
            NextRing();
        }
        if (Application.isEditor && Input.GetKeyDown(KeyCode.Alpha9))
        {
            StartMoving();
        }

        // Nothing moves until GiveBlueTarget has run once; hasStarted is never cleared afterwards.
        if (hasStarted == false)
        {
            return;
        }

        endGameCheckingTimer += Time.deltaTime;

        timeTravelled += Time.deltaTime;
        // This reads the percentageDone computed on the previous frame, so StopRing fires on the
        // frame after travel completes, and isMoving stops it from firing again.
        if (percentageDone >= 1 && isMoving == true)
        {
            StopRing();
        }

        // Linear progress t/T, clamped to 0..1. With timeToTravel 200 and timeTravelled 50 it is 1
        // - 150/200 = 0.25.
        percentageDone = 1f - ((timeToTravel - timeTravelled) / timeToTravel);
        percentageDone = Mathf.Clamp(percentageDone, 0f, 1f);
        // The factor .005 * 60 = 0.3 per second turns velocity into position change. ringCurve is
        // sampled at this smoothed position, so the blue ring lags the linear progress.
        percentagePosition += percentageVelocity * .005f * 60 * Time.deltaTime;
        float curvedDistance = ringCurve.Evaluate(percentagePosition);

        Vector3 distance = endPosition - startPosition;
        // One curve value blends both position and scale from where the blue ring was when its
        // target was set: 0.5 puts it halfway. Nothing clamps the curve value, so values outside
        // 0..1 extrapolate.
        Vector3 newPosition = (startPosition) + (distance * curvedDistance);

        Vector3 scaleDistance = endScale - startScale;
        Vector3 newScale = startScale + (scaleDistance * curvedDistance);

        blue.position = newPosition;
        blue.localScale = newScale;

        currentBlueSize = blue.transform.localScale.x;

        currentBluePosition = blue.position;

        // Same ratio as percentageDone but unclamped, so it keeps rising after arrival. Between
        // 1.04 and 1.175 it sets isClosing; with timeToTravel 200 that is 208 to 235 seconds.
        float ratioToGo = 1f - ((timeToTravel - timeTravelled) / timeToTravel);

        if (ratioToGo > 1.04f && ratioToGo < 1.175f)
        {
            isClosing = true;
        }
        else
        {
            isClosing = false;
        }

        // Once the last ringSpeeds index is reached and more than three travel times have passed,
        // the local player is checked at most once every five seconds.
        if (endGameCheckingTimer > 5 && ratioToGo > 3f && currentRingID >= ringSpeeds.Length - 1)
        {
            KillPlayersOutside();
            endGameCheckingTimer = 0f;
        }
    }

    /// <summary>
    /// Starts a blue-ring move from its current transform. A target equal to the current end
    /// position is ignored, so repeated calls don't restart travel. Travel time is baseTimeToTravel
    /// divided by the current ring's speed; for example, 200 / 2 = 100 seconds.
    /// </summary>
    public void GiveBlueTarget(Vector3 position, Vector3 size)
    {
        if (position == endPosition)
        {
            return;
        }

        hasStarted = true;

        startPosition = blue.position;
        endPosition = position;

        startScale = blue.transform.localScale;
        endScale = size;

        timeToTravel = baseTimeToTravel / ringSpeeds[currentRingID];
       

        timeTravelled = 0f;
        percentagePosition = 0f;
        percentageDone = 0f;
        isMoving = true;

        isPlayingMoveSound = true;

    }

    /// <summary>
    /// Closes the ring effect's gates for the current index and sets the pause to ringTimes plus 20
    /// seconds, with 40 more for ring 1; for example, ringTimes[1] of 60 gives 120.
    /// </summary>
    public void StopRing()
    {

        ringGate.CloseGates(currentRingID);

        betweenRingCounter = 0f;
        timeBetweenRings = ringTimes[currentRingID] + 20f;

        if (currentRingID == 1)
        {
            timeBetweenRings += 40f;
        }
        isMoving = false;
    }

    private IEnumerator DelayNextRing()
    {
        yield return new WaitForSeconds(25f);
        NextRing();
    }

    public void NextRing()
    {
        if (currentRingID >= ringSpeeds.Length)
        {
            return;
        }

        currentRingID++;


        Debug.Log("Next ring... " + currentRingID);

        // Runs before the ring effect and listeners are notified, so a listener reading
        // GetCurrentRingPosition sees the new ring.
        SetRingSize();

        ringGate.SetRing(currentRingID);

        if (m_OnRingUpdatedAction != null)
        {
            m_OnRingUpdatedAction();
        }
    }

    public void SetBaseTime(float baseTime)
    {
        baseTimeToTravel = baseTime;
    }

    /// <summary>
    /// Places the next white ring inside the current white ring at this index's size; an index
    /// beyond ringSizes leaves the white ring unchanged.
    /// </summary>
    public void SetRingSize()
    {
        if (currentRingID >= ringSizes.Length)
        {
            return;
        }

        GetNewRingPosition(currentWhiteRingPosition, currentWhiteSize, ringSizes[currentRingID]);
    }

    private GameObject transformHelper;
    /// <summary>
    /// Makes up to 50000 tries. Each try takes a random horizontal offset within maxDist, which may
    /// be mirrored or swapped for a hotspot, and accepts it only if a downward ray hits ground
    /// above height 130. The startPosition parameter hides the field of the same name, so the blue
    /// ring's move state is untouched.
    /// </summary>
    public void GetNewRingPosition(Vector3 startPosition, float lastRingSize, float newCircleSize)
    {
        Vector3 position = Vector3.zero;
        int trys = 0;
        // Largest centre offset that keeps the new ring inside the old one with 100 units to
        // spare: sizes 9000 and 5000 give 4500 - 2500 - 100 = 1900.
        float maxDist = (lastRingSize * .5f) - (newCircleSize * .5f) - 100f;
        // Vector3.zero means "not found yet". Accepted points have y above 130, so a real result
        // can't equal it. If every try fails, the ring goes to the origin.
        while (position == Vector3.zero && trys < 50000)
        {
            trys++;
            Vector3 randomPosition = UnityEngine.Random.insideUnitCircle;
            randomPosition = randomPosition * maxDist;

            Vector3 randomPosition2 = startPosition + new Vector3(randomPosition.x, 0f, randomPosition.y);
            transformHelper.transform.position = startPosition;
            // The helper's local z axis points along the candidate's position vector from the
            // world origin, with the helper itself sitting at startPosition.
            transformHelper.transform.rotation = Quaternion.LookRotation(randomPosition2);
            Vector3 toMe = transformHelper.transform.InverseTransformPoint(randomPosition2);

            // When the candidate is nearer the world origin than startPosition, half the time its
            // local z is negated, mirroring it across the helper's local XY plane.
            if (startPosition.magnitude > randomPosition2.magnitude)
            {
                if (UnityEngine.Random.value > .5)
                {
                    toMe.z = toMe.z * -1f;
                }
                
            }

            randomPosition2 = transformHelper.transform.TransformPoint(toMe);

            // From index 3 on, 75% of tries replace the sample with a jittered hotspot within
            // maxDist of startPosition.
            if (ringHotSpots && currentRingID > 2 && UnityEngine.Random.value > .25f)
            {
                Vector3 _pos = GetHotSpotInRange(startPosition, maxDist);
                randomPosition2 = _pos;
            }

            randomPosition2.y = 500f;
            position = RayCastPosition(randomPosition2);
        }

        // Index 5 ignores the search and sits one unit forward of the previous white ring.
        if (currentRingID == 5)
        {
            position = this.currentWhiteRingPosition + Vector3.forward;
        }

        currentWhiteRingPosition = position;
        currentWhiteSize = newCircleSize;
        white.transform.position = currentWhiteRingPosition;
        white.transform.localScale = Vector3.one * newCircleSize;
    }

    /// <summary>
    /// Keeps each hotspot whose position, jittered by -50 to 49 whole units on x and z, lies within
    /// range of pos on the horizontal plane, and returns a random one. With none in range it
    /// returns a point 10000 units along world z.
    /// </summary>
    private Vector3 GetHotSpotInRange(Vector3 pos, float range)
    {
        Vector3 fallback = Vector3.forward * 10000f;
        List<Vector3> list = new List<Vector3>();
        RingHotspot[] hotspots = ringHotSpots.GetComponentsInChildren<RingHotspot>();
        for (int i = 0; i < hotspots.Length; i++)
        {
            Vector3 hotspotPosition = hotspots[i].transform.position + new Vector3(UnityEngine.Random.Range(-50, 50), 0f, UnityEngine.Random.Range(-50, 50));
            Vector3 flatHotspot = new Vector3(hotspotPosition.x, 0f, hotspotPosition.z);
            Vector3 flatTarget = new Vector3(pos.x, 0f, pos.z);
            if (Vector3.Distance(flatHotspot, flatTarget) < range)
            {
                list.Add(hotspotPosition);
            }
        }
        if (list.Count > 0)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
        return fallback;
    }

    /// <summary>
    /// Casts down up to 10000 units on groundMask and returns Vector3.zero when nothing is hit or
    /// the hit is at or below height 130.
    /// </summary>
    private Vector3 RayCastPosition(Vector3 testedPosition)
    {
        Vector3 result = Vector3.zero;
        RaycastHit hit;
        Ray ray = new Ray(testedPosition, Vector3.down);
        float maxDistance = 10000f;
        Physics.Raycast(ray, out hit, maxDistance, groundMask);
        if (hit.transform && hit.point.y > 130f)
        {
            result = hit.point;
        }
        return result;
    }

    void LockedOutEffect()
    {

        InventoryUI.instance.PlayLockoutScreen(UILockedOutScreen.LockedDoorMode.LockedOut, 0f);
    }

    /// <summary>
    /// Finds the wall segment nearest the local player's torso and plays the locked-out screen when
    /// the torso is on that segment's negative local z side. It does nothing without a local player
    /// or a segment.
    /// </summary>
    public void KillPlayersOutside()
    {
        Debug.Log("Check if local player is inside ring");
        if (!Player.localPlayer)
        {
            return;
        }

        Transform container = ringGate.GetClosestWallSegment(Player.localPlayer.m_torso.transform);
        if (container != null)
        {
            if (container.InverseTransformPoint(Player.localPlayer.m_torso.transform.position).z < 0)
            {
                Debug.Log("Kill local player because not inside ring");
                LockedOutEffect();
            }
        }
    }

    public void StartMoving()
    {
        GiveBlueTarget(currentWhiteRingPosition, currentWhiteSize * Vector3.one);

        if (m_OnRingStartedMovingAction != null)
        {
            m_OnRingStartedMovingAction();
        }
    }

    /// <summary>
    /// Applies the given index and white ring directly, skipping the random search and the
    /// ring-updated listeners.
    /// </summary>
    public void SyncRing(byte index, Vector3 position, float size)
    {
        currentWhiteRingPosition = position;
        currentWhiteSize = size;
        white.transform.position = position;
        white.transform.localScale = Vector3.one * size;
        currentRingID = index;
        ringGate.SetRing(currentRingID);
    }

    public void SyncTime(float serverTimeTravelled)
    {
        timeTravelled = serverTimeTravelled + .05f;
    }
    public float GetTimeTravelled()
    {
        return timeTravelled;
    }

    public Vector3 GetCurrentRingPosition()
    {
        return currentWhiteRingPosition;
    }

    public float GetCurrentRingSize()
    {
        return currentWhiteSize;
    }

    /// <summary>
    /// Listeners are combined into one multicast delegate, so adding the same one twice makes it
    /// run twice.
    /// </summary>
    public void AddOnRingUpdatedAction(System.Action a)
    {
        m_OnRingUpdatedAction += a;
    }

    public void AddOnRingStartedMovingAction(System.Action a)
    {
        m_OnRingStartedMovingAction += a;
    }

    public void AddOnRingSyncAction(System.Action a)
    {
        m_OnRingSyncAction += a;
    }

}
