/*
 * Draws a laser beam from a held weapon. Start removes the effect unless a parent TABGWeapon's
 * HoldableObject is currently held. Each late frame, it raycasts forward up to 500 units,
 * stretches the pivot's z scale to the nearest hit outside this object's own hierarchy, and moves
 * the light just in front of that point.
 */
using UnityEngine;

public class LaserPointer : MonoBehaviour {

	public Transform pivot;
	  public Light light;
	  // Use this for initialization
	  void Start () {
	    TABGWeapon wep = GetComponentInParent<TABGWeapon>();
	    if (wep) {
	      HoldableObject holdable = wep.GetComponent<HoldableObject>();
	      if (!holdable || !holdable.isHeld) {
	        DisableSelf();
	        return;
	      }
	    } else {
	      DisableSelf();
	      return;
	    }
	    pivot.gameObject.SetActive(true);
	  }
	  private void DisableSelf() {
	    pivot.gameObject.SetActive(false);
	    light.enabled = false;
	    // This removes only the component, so the pivot is hidden and the light turned off first
	    // to leave them inactive.
	    Destroy(this);
	  }
	  // Update is called once per frame
	  void LateUpdate () {
	    Ray ray = new Ray(transform.position, transform.forward);
	    RaycastHit[] hits = Physics.RaycastAll(ray, 500);
	    RaycastHit closest = new RaycastHit();
	    pivot.transform.localScale = new Vector3(1, 1, 500);
	    light.enabled = false;
	    float cloestDistance = 500;
	    for (int i = 0; i < hits.Length; i++) {
	      // Hits on anything under the same root as this object are ignored when choosing the
	      // nearest surface.
	      if (hits[i].transform.root != transform.root &&
	        hits[i].distance < cloestDistance) {
	        closest = hits[i];
	        cloestDistance = hits[i].distance;
	      }
	    }
	    // A default RaycastHit has no transform, so when no valid hit is found the beam keeps its
	    // full length of 500 and the light stays off.
	    if (closest.transform) {
	      pivot.transform.localScale = new Vector3(1, 1, closest.distance);
	      light.enabled = true;
	      light.transform.position = closest.point + transform.forward * -0.1f;
	      // The light's local z is clamped to at least 0, so the 0.1-unit pullback never pushes it
	      // below zero along its parent's z axis.
	      light.transform.localPosition = new Vector3(light.transform.localPosition.x, light.transform.localPosition.y, Mathf.Clamp(light.transform.localPosition.z, 0f, 10000f));
	    }
	  }
	}
