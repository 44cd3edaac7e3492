/*
 * Detaches each listed object to the scene root so it outlives this object, and adds
 * RemoveAfterSeconds so it goes away after secondsToRemoveAfter.
 */
using UnityEngine;

public class SaveTheEffects : MonoBehaviour
{
    public GameObject[] objectsToSave;
    public float secondsToRemoveAfter = 5f;

    public void SaveThem()
    {
        for (int i = 0; i < objectsToSave.Length; i++)
        {
            objectsToSave[i].gameObject.transform.SetParent(null);

            var report = objectsToSave[i].AddComponent<RemoveAfterSeconds>();
            report.seconds = secondsToRemoveAfter;
        }
    }
}
