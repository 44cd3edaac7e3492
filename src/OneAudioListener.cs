/*
 * Start destroys every active audio listener in the scene, then adds one here so this object holds
 * the listener.
 */
using UnityEngine;

public class OneAudioListener : MonoBehaviour {
    void Start() {

        AudioListener[] listeners = FindObjectsOfType<AudioListener>();
        foreach (AudioListener listener in listeners) {
            Destroy(listener);
        }
        gameObject.AddComponent<AudioListener>();

    }

    // Update is called once per frame
    void Update() {

    }
}
