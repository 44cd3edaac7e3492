/*
 * Sends a shake to the local player's WobbleShake, either once at Start when auto is set or each
 * time DoShake is called. The kick is shake plus uniform per-axis jitter within ±additionalRandom,
 * cut to a fifth when this object's holder is another player.
 */
using UnityEngine;

public class AddScreenShake : MonoBehaviour
{
    public float friction = 0.75f;
    public Vector3 shake = Vector2.zero;
    public Vector3 additionalRandom = Vector3.zero;
    [HideInInspector] public WobbleShake wobbleShake;
    private Vector3 worldShake;
    public float rangeMultiplier = 1f;
    public bool world;
    public bool auto;
    private HoldableObject holdableObject;
    private float otherPlayerMultiplier = 1f;

    private void Start()
    {
        // With no local player there is no WobbleShake to feed, so the component switches itself
        // off.
        if (!Player.localPlayer)
        {
            enabled = false;
            return;
        }

        holdableObject = GetComponent<HoldableObject>();

        wobbleShake = Player.localPlayer.GetComponentInChildren<WobbleShake>();
        if (auto) DoShake();
    }

    private void Update()
    {
    }

    public void DoShake(float multiplier = 1f)
    {
        if (wobbleShake)
        {
            // With no HoldableObject the multiplier keeps its last value, which starts at 1.
            if (holdableObject)
            {
                if (Player.localPlayer && holdableObject.holder != null &&
                    holdableObject.holder.transform.root != Player.localPlayer.transform.root)
                    otherPlayerMultiplier = 0.2f;
                else
                    otherPlayerMultiplier = 1f;
            }

            worldShake = new Vector3(shake.x + Random.Range(-additionalRandom.x, additionalRandom.x),
                shake.y + Random.Range(-additionalRandom.y, additionalRandom.y),
                shake.z + Random.Range(-additionalRandom.z, additionalRandom.z)) * otherPlayerMultiplier;

            // World mode keeps only the kick's size and points it along this object's forward
            // axis.
            if (world)
                wobbleShake.AddShakeWorld(transform.forward * worldShake.magnitude, friction, transform.position,
                    rangeMultiplier);
            else
                wobbleShake.AddShake(worldShake, friction, transform.position, rangeMultiplier);
        }
    }
}
