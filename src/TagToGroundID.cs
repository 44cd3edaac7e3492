/*
 * Converts a surface tag string into a numeric ground ID from 0 to 6.
 */
using UnityEngine;

public class TagToGroundID : MonoBehaviour {

	public static int GetGroundID(string groundTag)
    {
        // Any tag that matches none of the checks, including null, returns 0, the same as
        // "Ground".
        int groundID = 0;
        if (groundTag == "Ground")
        {
            groundID = 0;
        }
        if (groundTag == "Stone")
        {
            groundID = 1;
        }
        if (groundTag == "Wood")
        {
            groundID = 2;
        }
        if (groundTag == "Metal")
        {
            groundID = 3;
        }
        if (groundTag == "Meat")
        {
            groundID = 4;
        }
        if (groundTag == "Water")
        {
            groundID = 5;
        }
        if (groundTag == "Asphalt")
        {
            groundID = 6;
        }
        return groundID;
    }
}
