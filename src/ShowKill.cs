/*
 * Keeps a static kill total, which any instance's Start resets, and sends each kill with the new
 * total to the kill feedback.
 */
using UnityEngine;

public class ShowKill : MonoBehaviour
{
    public static int TotalKills = 0;
    void Start()
    {
        TotalKills = 0;
    }

    public void GetKill()
    {
        TotalKills++;
        InventoryUI.instance.GetComponentInChildren<KillFeedback>().AddRekt("YOU KILLED A TARGET DUMMY", TotalKills);
    }

}
