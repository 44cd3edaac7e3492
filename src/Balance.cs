/*
 * Keeps the character upright by pushing the feet toward a ground-level point under the body's
 * average center of mass, once per managed physics step. BalanceLegs pushes both feet alike by the
 * offset between that point and the feet's midpoint, and CenterLegs then pulls each foot toward it
 * on its own. Both scale by strength and by a per-state gain read from balanceForce or
 * footCenterForces.
 */
using UnityEngine;

public class Balance : ManagedFixedUpdateObject
{
    private Rigidbody handLeft;
    private Rigidbody handRight;
    private Rigidbody footLeft;
    private Rigidbody footRight;
    private Rigidbody hip;
    private Vector3 centerOfMass;
    private Rigidbody[] allRigs;

    public float[] balanceForce;
    public float[] footCenterForces;

    private AnimationHandler animationHandler;
    private PlayerDeath death;
    private Strength str;
    private float muscleMultiplier;

    private InputHandler input;
    private float crouchMultiplier = 1f;


    protected override void Start()
    {
        death = GetComponent<PlayerDeath>();
        str = GetComponent<Strength>();
        input = GetComponent<InputHandler>();


        allRigs = GetComponentsInChildren<Rigidbody>();
        var lh = GetComponentInChildren<HandLeft>();
        if (lh) handLeft = lh.GetComponent<Rigidbody>();

        var rh = GetComponentInChildren<HandRight>();
        if (rh) handRight = rh.GetComponent<Rigidbody>();

        // The feet are the rigidbodies on KneeLeft and KneeRight. Those and Hip must exist, or
        // Start throws.
        footLeft = GetComponentInChildren<KneeLeft>().GetComponent<Rigidbody>();
        footRight = GetComponentInChildren<KneeRight>().GetComponent<Rigidbody>();
        hip = GetComponentInChildren<Hip>().GetComponent<Rigidbody>();


        animationHandler = GetComponent<AnimationHandler>();
        base.Start();
    }


    public override void ManagedFixedUpdate()
    {
        if (death.dead) return;

        // Only the length of footCenterForces is checked, so balanceForce needs at least as many
        // entries to cover every state that passes.
        if (animationHandler.animationState >= footCenterForces.Length || animationHandler.animationState < 0) return;

        muscleMultiplier = str.strength;


        // A plain average of each body's center, not weighted by mass. Its y is zeroed below so
        // the resulting pushes are horizontal.
        centerOfMass = Vector3.zero;

        foreach (var r in allRigs)
            if (r)
                centerOfMass += r.worldCenterOfMass;

        centerOfMass /= allRigs.Length;

        centerOfMass.y = 0;


        BalanceLegs();
        CenterLegs();
    }

    private void CenterLegs()
    {
        // Each foot's reference point lies 0.5 units ahead along that foot's own forward axis.
        var footLeftCenter = footLeft.transform.position + footLeft.transform.forward * 0.5f;


        var footRightCenter = footRight.transform.position + footRight.transform.forward * 0.5f;

        var refLeft = footLeftCenter;
        // A foot is pulled only while its reference point is more than 0.3 below the hip's center
        // of mass, so a raised foot is left free.
        if (refLeft.y + 0.3f < hip.worldCenterOfMass.y)
        {
            refLeft.y = 0;
            footLeft.AddForceAtPosition((centerOfMass - refLeft) * muscleMultiplier *
                                        footCenterForces[animationHandler.animationState], footLeftCenter,
                ForceMode.Acceleration);
        }

        var refRight = footRightCenter;
        if (refRight.y + 0.3f < hip.worldCenterOfMass.y)
        {
            refRight.y = 0;
            footRight.AddForceAtPosition((centerOfMass - refRight) * muscleMultiplier *
                                         footCenterForces[animationHandler.animationState], footRightCenter,
                ForceMode.Acceleration);
        }
    }

    private void BalanceLegs()
    {
        var footLeftCenter = footLeft.transform.position + footLeft.transform.forward * 0.5f;


        var footRightCenter = footRight.transform.position + footRight.transform.forward * 0.5f;

        var distanceCenter = (footLeftCenter + footRightCenter) / 2f;

        // For example, with the hip's center at height 1.0, a feet midpoint above 0.7 skips
        // balancing for this step.
        if (distanceCenter.y + 0.3f > hip.worldCenterOfMass.y) return; // a bit hacky sry
        distanceCenter.y = 0;
        // Both feet get the same push. A center of mass at (0, 0, 0.2) over a midpoint at (0, 0,
        // 0), with strength 1 and gain 10, gives an acceleration of (0, 0, 2) at each foot.
        var balanceForce = centerOfMass - distanceCenter;

        footLeft.AddForceAtPosition(
            balanceForce * muscleMultiplier * crouchMultiplier *
            this.balanceForce[animationHandler.animationState], footLeftCenter,
            ForceMode.Acceleration);

        footRight.AddForceAtPosition(
            balanceForce * muscleMultiplier * crouchMultiplier *
            this.balanceForce[animationHandler.animationState], footRightCenter,
            ForceMode.Acceleration);
    }
}
