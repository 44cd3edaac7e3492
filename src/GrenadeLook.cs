/*
 * Each frame, eases this object's rotation toward facing world left.
 */
using UnityEngine;

public class GrenadeLook : MonoBehaviour {

	void Update () {


		this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(Vector3.left), Time.deltaTime * 1f);

	}
	
}
