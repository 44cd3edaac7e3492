using FMODUnity;
using UnityEngine;

public class Player2dSFX : MonoBehaviour
{
    [EventRef]
    public string hitSound;
    [EventRef]
    public string heartBeatSound;
    [EventRef]
    public string dieSound;
    [EventRef]
    public string catapultSound;
    [EventRef]
    public string takeDamageSound;

    public void PlayHit()
    {
        Play(hitSound);
    }

    public void PlayHeartBeat()
    {
        Play(heartBeatSound);
    }

    public void Die()
    {
        Play(dieSound);
    }

    public void PlayCatapult()
    {
        Play(catapultSound);
    }

    public void TakeDamage()
    {
        Play(takeDamageSound);
    }

    private void Play(string sound)
    {
        if (!string.IsNullOrEmpty(sound))
        {
            RuntimeManager.PlayOneShot(sound, transform.position);
        }
    }
}
