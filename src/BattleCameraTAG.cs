/*
 * Keeps a child camera hidden from Awake until Init turns it on, and GoToPodium snaps it to the
 * serialized podium transform.
 */
using System;
using UnityEngine;

public class BattleCameraTAG : MonoBehaviour {
    [SerializeField]
    Transform m_PodiumPosition;

    Camera m_Camera;

    void Awake () {
        m_Camera = GetComponentInChildren<Camera>();
        // When this throws, m_Camera stays null, so Init and GoToPodium would then fail.
        if(m_Camera == null) {
            throw new Exception("Cant find camera for battlecam");
        }
        m_Camera.gameObject.SetActive(false);
    }

    public void Init () {
        m_Camera.gameObject.SetActive(true);
    }

    public void GoToPodium () {
        m_Camera.transform.position = m_PodiumPosition.position;
        m_Camera.transform.rotation = m_PodiumPosition.rotation;
    }
}
