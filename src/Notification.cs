/*
 * Animates a pop-up. In Start the first child is moved two levels up the hierarchy. Each
 * LateUpdate then pulls that child toward this object's position with a damped spring, so the
 * visible panel trails its layout slot. Destroy removes both objects, and AddYesAction attaches a
 * callback to the Accept button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour {

    public GameObject yesNoButtons;
    public GameObject okButtons;

    Transform myDearChild;
    Vector3 velocity;
    int framesAlive;

    RectTransform rectTransform;
	void Start ()
    {
        myDearChild = transform.GetChild(0);
        myDearChild.SetParent(transform.parent.parent);
        myDearChild.transform.position = transform.position;
        rectTransform = transform.GetComponent<RectTransform>();
    }

	void LateUpdate () {
        // For the first five frames the child snaps straight to this object while layout settles.
        if (framesAlive < 5)
        {
            myDearChild.transform.position = transform.position;
        }
        // The pull uses a time step capped at 0.02 s and is divided by the fourth root of local y
        // clamped to 5..1000. For example, y = 16 halves the pull, so slots higher up follow more
        // slowly.
        velocity += (transform.position - myDearChild.position) * Mathf.Clamp(Time.unscaledDeltaTime, 0f, 0.02f) / Mathf.Pow(Mathf.Clamp(rectTransform.localPosition.y, 5f, 1000f), 0.25f);
        velocity *= 0.8f;

        myDearChild.transform.position += velocity * Mathf.Clamp(Time.unscaledDeltaTime, 0f, 0.02f) * 1000;
        framesAlive++;
	}

    public void Destroy()
    {
        Destroy(gameObject);
        Destroy(myDearChild.gameObject);
    }

    public void AddYesAction(System.Action a)
    {
        yesNoButtons.transform.Find("Accept").GetComponent<Button>().onClick.AddListener(delegate { if (a != null) a(); });
    }
}
