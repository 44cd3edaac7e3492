using UnityEngine;

public class DebugPosition : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
        Debug.DrawLine(transform.position, transform.position + Vector3.up, Color.red, 5f);
	}
}
