/*
 * Plays one scripted ragdoll event on the menu character, selected by eventID. Start sets a delay
 * for each event, Update counts it down in scaled time, and the event fires once when the delay
 * drops below zero. Independently, every frame drives movement input: walking backward while
 * holding attack for ID -3, and sprinting forward for any other ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuSequence : MonoBehaviour
{
    public InputHandler inputHandler;
    public int eventID;
    [HideInInspector]
    public float eventCounter;

    bool done;

    List<Rigidbody> m_rigidbodies;

    void Start()
    {
        // The integer Random.Range excludes its upper bound, so -1 becomes an ID from -2 to 7; -3
        // can only be set in the inspector.
        if (eventID == -1)
            eventID = Random.Range(-2, 8);

        if (eventID == 1)
        {
            eventCounter = 3.2f;
        }

        if (eventID == 2)
        {
            eventCounter = 3.2f;
        }

        if (eventID == 3)
        {
            eventCounter = 2.8f;
        }

        if (eventID == 4)
        {
            eventCounter = 3.2f;
        }

        if (eventID == 5)
        {
            eventCounter = 3f;
        }

        if (eventID == 6)
        {
            // The float Random.Range includes both ends, so the delay is between 3 and 3.3 s.
            eventCounter = Random.Range(3,3.3f);
        }

        if(eventID == 7)
        {
            eventCounter = 3.4f;
        }

        // Cached once; the event loops below push every rigidbody in this list.
        m_rigidbodies = inputHandler.GetComponent<RigidbodyHolder>().AllRigs;
    }
    #region counter
    // Update is called once per frame
    void Update()
    {
        // Long frames are skipped. Because the countdown uses scaled time, it does not advance
        // while the time scale is 0.
        if (Time.deltaTime > 0.2f)
        {
            return;
        }

        eventCounter -= Time.deltaTime;

        // done makes the event fire only once.
        if (!done && eventCounter < 0)
        {
            done = true;

            if (eventID == 1)
            {
                // The ragdoll falls first, then every part gets forward, upward and random
                // velocity changes that ignore mass.
                inputHandler.GetComponent<RagdollHandler>().Fall(3);

                for (int i = 0; i < m_rigidbodies.Count; i++)
                {
                    m_rigidbodies[i].AddForce(Vector3.forward * 3, ForceMode.VelocityChange);
                    m_rigidbodies[i].AddForce(Vector3.up * 7, ForceMode.VelocityChange);
                    m_rigidbodies[i].AddForce(Random.insideUnitSphere * 2f, ForceMode.VelocityChange);
                }
                inputHandler.GetComponentInChildren<Torso>().GetComponent<Rigidbody>().AddForce(Vector3.forward * 10, ForceMode.VelocityChange);
            }

            if (eventID == 2)
            {
                inputHandler.GetComponent<RagdollHandler>().Fall(3);

                for (int i = 0; i < m_rigidbodies.Count; i++)
                {
                    m_rigidbodies[i].AddForce(Random.insideUnitSphere * 2, ForceMode.VelocityChange);
                }
                inputHandler.GetComponentInChildren<Torso>().GetComponent<Rigidbody>().AddForce(Vector3.forward * 5, ForceMode.VelocityChange);
            }

            if (eventID == 3)
            {
                // Event 3 only triggers a jump.
                inputHandler.GetComponent<MovementHandler>().Jump();
            }

            if (eventID == 4)
            {
                // Each hand gets its own random forward push of 5 to 15.
                inputHandler.GetComponentInChildren<HandRight>().GetComponent<Rigidbody>().AddForce(Vector3.forward * Random.Range(5f, 15f), ForceMode.VelocityChange);
                inputHandler.GetComponentInChildren<HandLeft>().GetComponent<Rigidbody>().AddForce(Vector3.forward * Random.Range(5f, 15f), ForceMode.VelocityChange);

                inputHandler.GetComponentInChildren<Torso>().GetComponent<Rigidbody>().AddForce(Vector3.forward * 15, ForceMode.VelocityChange);
            }

            if (eventID == 5)
            {
                for (int i = 0; i < m_rigidbodies.Count; i++)
                {
                    m_rigidbodies[i].AddForce(Vector3.forward * 15, ForceMode.VelocityChange);
                }

                // Crouching is set here and never cleared in this file.
                inputHandler.isCrouching = true;
            }

            if(eventID == 6)
            {
                // Both knees are kicked forward hard.
                inputHandler.GetComponentInChildren<KneeLeft>().GetComponent<Rigidbody>().AddForce(Vector3.forward * 100, ForceMode.VelocityChange);
                inputHandler.GetComponentInChildren<KneeRight>().GetComponent<Rigidbody>().AddForce(Vector3.forward * 100, ForceMode.VelocityChange);
            }

            if (eventID == 7)
            {
                inputHandler.GetComponentInChildren<HandRight>().GetComponent<Rigidbody>().AddForce(Vector3.up * 22, ForceMode.VelocityChange);
                inputHandler.GetComponentInChildren<HandLeft>().GetComponent<Rigidbody>().AddForce(Vector3.up * 22, ForceMode.VelocityChange);
            }
        }

        // Runs every frame, whether or not the event has fired.
        if (eventID == -3)
        {
            GetComponent<WeaponHandler>().HoldAttack(true, false);
            inputHandler.inputMovementDirection = -Vector3.forward;
            inputHandler.isWalkingForward = true;
        }
        else
        {
            inputHandler.inputMovementDirection = Vector3.forward;
            // Also set every frame for IDs with no event, such as 0 and -2.
            inputHandler.isSpringting = true;
        }
    }
    #endregion
}
