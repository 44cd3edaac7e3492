using UnityEngine;

public class ExplodeOnImpact : MonoBehaviour
{

	public GameObject mExplosion;
	// Use this for initialization
	void Start () {
		
	}
	
	public void ExplodeShit(RaycastHit hit)
	{
		Quaternion test;
		test = new Quaternion ();
		test.SetLookRotation (hit.normal);
		Instantiate (mExplosion, hit.point, test);
	}
	// Update is called once per frame
	void Update () {
		

	}
}
