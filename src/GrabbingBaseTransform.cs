/*
 * Empty marker component with no behaviour of its own.
 */
using TABGPhoton.Common;
using UnityEngine;

public class GrabbingBaseTransform : MonoBehaviour
{
	
}
