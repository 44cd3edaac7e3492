/*
 * Builds the pillar walls that mark each ring stage and switches them as stages change. Awake
 * spawns four rings of pillars from pillarBase and lists every one in pillar for the
 * closest-segment search. SetRing enables a stage's pillars and, at stages 3 and 4, disables the
 * ring two stages back after 10 seconds. CloseGates stops a ring's pillars and schedules
 * KillPlayersOutside. At stage 5 it centers the lava on the white ring and shows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorveRia.Dev.GameFramework;
using Landfall.TABG;

public class RingEffect : MonoBehaviour
{
    
    

    public GameObject pillarBase;

    public GameObject lava;

    List<RingPillar> pillar = new List<RingPillar>();

    List<RingPillar> ring1 = new List<RingPillar>();
    List<RingPillar> ring2 = new List<RingPillar>();
    List<RingPillar> ring3 = new List<RingPillar>();
    List<RingPillar> ring4 = new List<RingPillar>();

    List<RingPillar> allRings = new List<RingPillar>();

 
    void Awake()
	{

        // With i running from 1 to 39 at 9 degrees per step, ring 1 gets a pillar every 9 degrees,
        // ring 2 every 18, ring 3 every 36 and ring 4 every 72. For example, i = 8 adds one pillar
        // to each ring at 72 degrees.
        for (int i = 1; i < 40; i++)
        {
            var tempPillar = Instantiate(pillarBase, transform.position, Quaternion.Euler(0, i * 9, 0));
            tempPillar.name = "RING PILLAR 1";
            tempPillar.transform.parent = transform;
            tempPillar.transform.localScale = Vector3.one;
            var getPillar = tempPillar.GetComponent<RingPillar>();
            pillar.Add(getPillar);
            getPillar.SetFree();

            ring1.Add(getPillar);
            getPillar.pillar.gameObject.name = "RING PILLAR 1";
            if (i % 2 == 0)
            {
                var otherPillar = SpawnPillar(i);
                var otherPillarC = otherPillar.GetComponent<RingPillar>();
                pillar.Add(otherPillarC);
                otherPillarC.SetFree();

                ring2.Add(otherPillarC);
            }

            if (i % 4 == 0)
            {
                var thirdPillar = SpawnPillar(i);
                var thirdPillarC = thirdPillar.GetComponent<RingPillar>();
                pillar.Add(thirdPillarC);
                thirdPillarC.SetFree();

                ring3.Add(thirdPillarC);
            }

            if (i % 8 == 0)
            {
                var fourthPillar = SpawnPillar(i);
                var fourthPillarC = fourthPillar.GetComponent<RingPillar>();
                pillar.Add(fourthPillarC);
                fourthPillarC.SetFree();

                ring4.Add(fourthPillarC);
            }
        }

        // The loop never covers angle 0, so rings 2 to 4 each get a pillar there. This gives 20,
        // 10 and 5 pillars in those rings.
        var ring2Pillar = SpawnPillar(0);
        var ring2PillarC = ring2Pillar.GetComponent<RingPillar>();
        pillar.Add(ring2PillarC);
        ring2PillarC.SetFree();
        ring2.Add(ring2PillarC);

        var ring3Pillar = SpawnPillar(0);
        var ring3PillarC = ring3Pillar.GetComponent<RingPillar>();
        pillar.Add(ring3PillarC);
        ring3PillarC.SetFree();
        ring3.Add(ring3PillarC);

        var ring4Pillar = SpawnPillar(0);
        var ring4PillarC = ring4Pillar.GetComponent<RingPillar>();
        pillar.Add(ring4PillarC);
        ring4PillarC.SetFree();
        ring4.Add(ring4PillarC);

        // Ring 1 adds pillarBase's own RingPillar instead of a copy, reaching 40 pillars.
        var initPillar = pillarBase.GetComponent<RingPillar>();
        pillar.Add(initPillar);
        initPillar.SetFree();
        ring1.Add(initPillar);


        // Only ring 1 starts enabled.
        SetRing(1);
    }

    /// <summary>
    /// Unlike the ring 1 copies made directly in Awake, these copies have their GroundMover child
    /// raised 5000 units. The child is found even when inactive.
    /// </summary>
    GameObject SpawnPillar(int angle)
    {
        var tempPillar = Instantiate(pillarBase, transform.position, Quaternion.Euler(0, angle * 9, 0));
        tempPillar.transform.parent = transform;
        tempPillar.transform.localScale = Vector3.one;

        var groundMover = tempPillar.GetComponentInChildren<GroundMover>(true);
        groundMover.transform.position += Vector3.up * 5000;

        return tempPillar;
    }

    // Update is called once per frame
    void Update ()
    {
        if (Player.localPlayer == null)
            return;
    }

    public void CloseGates(int ringID)
    {
        // Every call schedules the kill of players outside 50 seconds later, whatever the ringID.
        StartCoroutine(KillPlayersAfterDelay());

        if (ringID == 1)
        {
            for(int i = 0; i < ring1.Count; i++)
            {
                ring1[i].Stop();
            }
        }
        
        if(ringID == 2)
        {
            for (int i = 0; i < ring2.Count; i++)
            {
                ring2[i].Stop();
            }
        }

        if(ringID == 3)
        {
            for (int i = 0; i < ring3.Count; i++)
            {
                ring3[i].Stop();
            }
        }

        if(ringID == 4)
        {
            // Ring 4 pillars resume via GoAgain 40 seconds after being stopped.
            StartCoroutine(StartMovingInwards());
            for (int i = 0; i < ring4.Count; i++)
            {
                ring4[i].Stop();
            }
        }

        if (ringID == 5)
        {
            // Keeps the lava's height and centers it horizontally on the current white ring.
            lava.transform.position = new Vector3(TheRing.Instance.currentWhiteRingPosition.x, lava.transform.position.y, TheRing.Instance.currentWhiteRingPosition.z);
            lava.gameObject.SetActive(true);
        }


    }

    IEnumerator StartMovingInwards()
    {
        yield return new WaitForSeconds(40);

        for(int i = 0; i < ring4.Count; i++)
        {
            ring4[i].GoAgain();
        }
    }

    IEnumerator KillPlayersAfterDelay()
    {
        yield return new WaitForSeconds(50);

        TheRing.Instance.KillPlayersOutside();
    }

    public void SetRing(int id)
    {
        if (id == 1)
        {
            for (int i = 0; i < ring1.Count; i++)
            {
                ring1[i].Enable();
            }
        }

        if (id == 2)
        {
            for (int i = 0; i < ring2.Count; i++)
            {
                ring2[i].Enable();
            }
        }

        if (id == 3)
        {


            // Ring 1 is retired 10 seconds after stage 3 begins, and ring 2 after stage 4.
            StartCoroutine(DisableAfterDelay(ring1));
            for (int i = 0; i < ring3.Count; i++)
            {
                ring3[i].Enable();
            }
        }

        if (id == 4)
        {
           
            StartCoroutine(DisableAfterDelay(ring2));
            for (int i = 0; i < ring4.Count; i++)
            {
                ring4[i].Enable();
            }
        }
    }

    IEnumerator DisableAfterDelay(List<RingPillar> ringList)
    {
        yield return new WaitForSeconds(10);

        for (int i = 0; i < ringList.Count; i++)
        {
            ringList[i].Disable();
        }
    }


    /// <summary>
    /// Searches active pillars only and returns the nearest pillar transform, or null when none is
    /// active. The first active pillar replaces the starting distance of 99999.
    /// </summary>
    public Transform GetClosestWallSegment(Transform player)
    {
        Transform closestP = null;
        float closestDist = 99999;

        for (int i = 0; i < pillar.Count; i++)
        {

            if (!pillar[i].isActive)
                continue;

            if (closestP == null)
            {
                closestP = pillar[i].pillar;
                closestDist = Vector3.Distance(player.transform.position, pillar[i].pillar.position);
                continue;
            }

            var dist = Vector3.Distance(player.transform.position, pillar[i].pillar.position);

            if (dist < closestDist)
            {
                closestP = pillar[i].pillar;
                closestDist = dist;
            }
        }

        return closestP;
    }
}
