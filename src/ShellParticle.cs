using UnityEngine;

public class ShellParticle : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{

	}
}
