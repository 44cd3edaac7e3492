/*
 * Points every Streamer in m_streamers at the player's transform and, once loading ends, lets that
 * player's body fall under physics again. One scene-wide copy is exposed through Instance. One of
 * the two assign methods must run before DoneLoading, because DoneLoading reads the transform they
 * store.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using TABGCommon.DataConvert;

public class AssignAllStreamers : MonoBehaviour
{
    public List<Streamer> m_streamers = new List<Streamer>();

    Transform m_player;

    static AssignAllStreamers m_instance;
    public static AssignAllStreamers Instance
    {
        get
        {
            return m_instance;
        }
    }

    // Use this for initialization
    void Awake ()
    {
        // Only the first instance to wake is kept as Instance.
        if(m_instance == null)
        {
            m_instance = this;
        }
	}

    private void OnDestroy()
    {
        if(m_instance == this)
        {
            m_instance = null;
        }
    }

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {

    }

    public void SetStreamerTransform(Transform t)
    {
        foreach(Streamer streamer in m_streamers)
        {
            if (streamer == null)
            {
                Debug.LogError("Cannot set player hip to streamer");
                continue;
            }
            streamer.player = t;
        }
        m_player = t;
    }

    public void AssignToStreamer(Transform t)
    {
        // Null entries are logged and skipped; every other streamer gets the same transform.
        foreach (Streamer streamer in m_streamers)
        {
            if (streamer == null)
            {
                Debug.LogError("Cannot assign player hip to streamer");
                continue;
            }
            streamer.player = t;
        }
        m_player = t;
    }

    public void DoneLoading()
    {
        // Works from the stored transform's root. The Torso is searched including inactive
        // children, and its Rigidbody stops being kinematic.
        m_player.root.GetComponentInChildren<Torso>(true).GetComponent<Rigidbody>().isKinematic = false;
        m_player.root.GetComponent<Gravity>().enabled = true;
    }
}
