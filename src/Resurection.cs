/*
 * Handles reviving a downed player, both for the reviver and for the player being revived.
 * Offline, RequestRessurection starts the revive at once, and the reviver's Update raises the
 * target's health until it passes 99.9. In a network match the request only goes to the server
 * handler. The public Network methods then set the same state: isRessing and ressTarget on the
 * reviver, and isBeingHelpedUp on the downed player. The teammate list is read from the server
 * handler at Start and refreshed whenever the player list updates.
 */
using Landfall.Network;
using UnityEngine;

public class Resurection : MonoBehaviour
{
    [HideInInspector]
    public PlayerDeath ressTarget;

    [HideInInspector]
    public Transform ressHip;

    [HideInInspector]
    public float ressCounter = 0;

    [HideInInspector]
    public bool isRessing = false;

    [HideInInspector]
    public bool isBeingLocallyRessed = false;

    ReachOutBehaviour reach;

    HasControl m_HasControl;

    ProgressBar progressBar;

    bool m_IsNetworkMatch;

    TABGPlayerClient[] m_Teammates;

    PhotonServerHandler m_ServerHandler;

    Transform m_LocalHip;

    byte m_RevingPlayer;

    PlayerDeath m_PlayerDeath;



    void Start()
    {
        reach = GetComponent<ReachOutBehaviour>();
        m_HasControl = GetComponent<HasControl>();

        // Without an InventoryUI instance, setup stops here, so progressBar, m_PlayerDeath and all
        // network fields stay unset.
        if (!InventoryUI.instance)
            return;

        progressBar = InventoryUI.instance.GetComponentInChildren(typeof(ProgressBar), true) as ProgressBar;

        m_PlayerDeath = GetComponent<PlayerDeath>();

        m_IsNetworkMatch = PhotonServerConnector.IsNetworkMatch;
        if (m_IsNetworkMatch)
        {
            m_ServerHandler = FindObjectOfType<PhotonServerHandler>();
            m_LocalHip = m_ServerHandler.LocalPlayer.PlayerHip;
            // Registering this callback keeps m_Teammates in step with changes to the roster.
            m_ServerHandler.AddOnPlayersUpdatedAction(OnTeamMatesUpdated);
            m_Teammates = m_ServerHandler.GetTeamMates(false, false);
        }
    }

    void OnTeamMatesUpdated()
    {
        m_Teammates = m_ServerHandler.GetTeamMates(false, false);
    }

    /// <summary>
    /// Matches teammates by the player's GameObject and returns null for anyone not in the team
    /// list, which RequestRessurection treats as an enemy.
    /// </summary>
    public TABGPlayerClient GetTeammate(Player player)
    {
        for (int i = 0; i < m_Teammates.Length; i++)
        {
            if (m_Teammates[i].PlayerObject == player.gameObject)
            {
                return m_Teammates[i];
            }
                
        }

        return null;
    }

    public void RequestRessurection(Player player)
    {
        PlayerDeath playerDeath = player.m_playerDeath;
        if (playerDeath)
        {
            if (m_IsNetworkMatch)
            {
                TABGPlayerClient client = GetTeammate(player);

                if (client == null)
                {
                    if (isRessing && client == null)
                        Debug.LogWarning("Trying to ress enemy! But why?");
                    return;
                }

                // The index is stored so that later StopReviving and FinishedReviving calls refer
                // to the same player.
                m_RevingPlayer = client.PlayerIndex;
                m_ServerHandler.StartReviving(m_RevingPlayer);
            }
            else
            {
                Transform hip = player.m_hip.transform;
                StartRessing(hip);
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        // As reviver with control, heals the target by 10 health per second while reach distance
        // is under 3. From 0 health, passing 99.9 takes about 10 seconds. Out of reach it only
        // stops the progress bar and leaves isRessing set.
        if (isRessing && m_HasControl.hasControl)
        {
            var reachDist = reach.Reach(ressHip);

            Debug.Log("Is Reviving teammate: Dis: " + reachDist);
            if (reachDist < 3)
            {
                ressTarget.health += 10 * Time.deltaTime;
                if (ressTarget.health >= 99.9f)
                {
                    FinishResurection();
                }
            }
            else
            {
                if (progressBar)
                {
                    progressBar.StopAllProgress();
                }
            }
        }
        else
        {
            // As the downed player, heals at the same rate while being helped up. It skips this
            // when isBeingLocallyRessed is set, because the reviver's Update on this client
            // already adds the health.
            if (m_PlayerDeath && m_PlayerDeath.isBeingHelpedUp)
            {
                if (isBeingLocallyRessed)
                    return;

                m_PlayerDeath.health += 10 * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// In a network match this only reports the finish to the server, and isRessing stays set until
    /// NetworkFinishedRessing clears it. Offline, it revives the target right away.
    /// </summary>
    void FinishResurection()
    {
        if(m_IsNetworkMatch)
        {
            m_ServerHandler.FinishedReviving(m_RevingPlayer);
        }
        else
        {
            isRessing = false;
            ressTarget.Ressurect();
            if (progressBar)
            {
                progressBar.StopAllProgress();
            }
        }
    }

    /// <summary>
    /// Picks the teammate nearest the local hip. Returns it only when it is under 2 units away,
    /// downed and not dead; with an empty list the distance stays infinite and the result is null.
    /// </summary>
    TABGPlayerClient GetNearestTeammate()
    {
        if (m_Teammates == null) return null;

        float nrDist = float.PositiveInfinity;
        int teammateCount = m_Teammates.Length;

        TABGPlayerClient nearestClient = null;

        for (int i = 0; i < teammateCount; i++)
        {
            float dist = Vector3.Distance(m_Teammates[i].PlayerPosition, m_LocalHip.position);
            if (dist < nrDist)
            {
                nearestClient = m_Teammates[i];
                nrDist = dist;
            }
        }

        if (nrDist < 2)
        {
            if(nearestClient.IsDowned && !nearestClient.IsDead)
            {
                return nearestClient;
            }

        }

        return null;
    }


    void StartRessing(Transform target)
    {
        // A second start while already reviving is ignored, so the first target is kept.
        if (isRessing)
            return;

        ressHip = target;
        // The PlayerDeath is taken from the root of the given hip transform.
        ressTarget = ressHip.root.GetComponent<PlayerDeath>();
        ressTarget.isBeingHelpedUp = true;
        isRessing = true;
    }

    public void StopRessing()
    {
        ressTarget.isBeingHelpedUp = false;
        isRessing = false;
        ressCounter = 0;
        if (PhotonServerConnector.IsNetworkMatch)
        {
            // Uses the player index stored by the last network RequestRessurection.
            m_ServerHandler.StopReviving(m_RevingPlayer);
        }
    }

    public void NetworkStartRessing(Transform target, float startHealth)
    {
        // On the client with control, flags the target's own Resurection so its Update skips
        // self-healing while this one heals it.
        if(m_HasControl.hasControl)
        {
            var ressurection = target.root.GetComponent<Resurection>();
            ressurection.isBeingLocallyRessed = true;
        }



        var playerDeath = target.root.GetComponent<PlayerDeath>();
        // Health starts from the value passed in before local reviving begins.
        playerDeath.health = startHealth;

        Debug.Log("Network STart ressing: ");
        StartRessing(target);

    }

    public void NetworkFinishedRessing(GameObject t)
    {
        Debug.Log("Finished ressing!");
        isRessing = false;
        t.GetComponent<PlayerDeath>().Ressurect();
        progressBar.StopAllProgress();

        // Clearing the flag on the revived player's root lets its own Update heal it again the
        // next time it is helped up.
        var ressurection = t.transform.root.GetComponent<Resurection>();
        ressurection.isBeingLocallyRessed = false;
    }

    public void NetworkStopBeingRessed()
    {
        m_PlayerDeath.isBeingHelpedUp = false;
        isBeingLocallyRessed = false;
    }
    /// <summary>
    /// On the downed player's side, setting isBeingHelpedUp makes this object's Update heal from
    /// startHealth.
    /// </summary>
    public void NetworkStartBeingRessed(float startHealth)
    {
        m_PlayerDeath.isBeingHelpedUp = true;
        m_PlayerDeath.health = startHealth;
    }
}
