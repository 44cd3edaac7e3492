/*
 * Plays a one-shot FMOD event. The parameterless and position overloads use the inspector path,
 * and the string overload plays any event path.
 */
using UnityEngine;

public class OneShotSFX : MonoBehaviour {
    [FMODUnity.EventRef]
    public string effect;
    public void PlayEffectOnThisPosition() {
        Play(transform.position);
    }
    public void Play(Vector3 playPos) {
        FMODUnity.RuntimeManager.PlayOneShot(effect, playPos);
    }
    public void Play() {
        Play(transform.position);
    }

    public void Play(string effectString, Vector3 position) {
        FMODUnity.RuntimeManager.PlayOneShot(effectString, position);
    }
}
