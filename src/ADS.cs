/*
 * Plays a recoil animation by nudging localPosition along a curve over time. Each shot starts a
 * new coroutine, so the moves of overlapping shots add up.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class ADS : MonoBehaviour
{
    public Vector3 recoilMovement;
    public Vector3 randomRecoilMovement;
    public AnimationCurve curve;
    public float animationSpeed = 1f;

    private Vector3 startPosition;

    private void Start()
    {
        startPosition = transform.localPosition;
    }

    private void Update()
    {
    }

    public void PlayRecoilAnimation()
    {
        StartCoroutine(ApplyRecoil());
    }

    private IEnumerator ApplyRecoil()
    {
        var counter = 0f;
        var lastValue = curve.Evaluate(0f);
        // The animation lasts until the curve's last key, so the curve needs at least one key; an
        // empty curve throws here.
        var animtionTime = curve.keys[curve.length - 1].time;

        var randomizedRecoil = recoilMovement + new Vector3(
                                   Random.Range(-randomRecoilMovement.x, randomRecoilMovement.x),
                                   Random.Range(-randomRecoilMovement.y, randomRecoilMovement.y),
                                   Random.Range(-randomRecoilMovement.z, randomRecoilMovement.z))
            ;

        while (counter < animtionTime)
        {
            counter += Time.deltaTime * animationSpeed;

            // Clamping makes the final frame sample the last key exactly. The summed moves then
            // equal (end value minus start value) times the randomized recoil times 0.001, so a
            // curve that ends at its starting value brings the object back to where it began.
            if (counter > animtionTime) counter = animtionTime;

            var deltaForce = curve.Evaluate(counter) - lastValue;

            lastValue = curve.Evaluate(counter);

            transform.localPosition += deltaForce * randomizedRecoil * 0.001f;

            yield return null;
        }
    }
}
