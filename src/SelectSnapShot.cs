/*
 * Creates and starts an FMOD snapshot on Awake when playOnAwake is set, and stops it with a
 * fade-out when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectSnapShot : MonoBehaviour
{
    [FMODUnity.EventRef] public string mainMenuSnapshotEvent;

    FMOD.Studio.EventInstance mainInstance;

    public bool playOnAwake;

	private void Awake()
	{
        if(playOnAwake)
        {
            mainInstance = FMODUnity.RuntimeManager.CreateInstance(mainMenuSnapshotEvent);

            mainInstance.start();
        }
    }

	public void OnDestroy()
	{
        mainInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
}
