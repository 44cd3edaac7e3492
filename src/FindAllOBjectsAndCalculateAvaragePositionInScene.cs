/*
 * Every frame, finds every GameObject in the scene and stores the mean of their world positions in
 * avaragePosition.
 */
using UnityEngine;

public class FindAllOBjectsAndCalculateAvaragePositionInScene : MonoBehaviour {

	GameObject[] allObjects;
	public Vector3 avaragePosition;

	void Update () {
		allObjects = GameObject.FindObjectsOfType<GameObject>();
		CalculateAvaragepositionToAllObjects();
	}

	void CalculateAvaragepositionToAllObjects () {
		avaragePosition = Vector3.zero;
		foreach (GameObject go in allObjects){
			// Each position is divided by the count as it is added, so objects at x 0 and x 4 give
			// 2.
			avaragePosition += go.transform.position/allObjects.Length;
		}
	}
}
