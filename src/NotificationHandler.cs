/*
 * Spawns notifications. The registered instance clones a prefab under itself with unit scale and
 * zero local position, fills in its text, and turns on the OK or yes/no buttons. Only the yes/no
 * type receives the optional callback, which is wired to Accept.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class NotificationHandler : MonoBehaviour {

    public static NotificationHandler Instance { get; private set; }
    public GameObject notificationObject;
    public enum NotificationType
    {
        YesNo, OK
    }

    void Awake()
    {
        // The last instance to wake replaces any earlier one.
        Instance = this;
    }
	
	void Start () {
	    
	}

    public void AddNotification(string notificationText, NotificationType notificationType, System.Action a = null)
    {
        GameObject newNotification = Instantiate(notificationObject, transform.position, transform.rotation);
        newNotification.transform.SetParent(transform, true);
        newNotification.transform.localScale = Vector3.one;
        newNotification.transform.localPosition = Vector3.zero;
        // Index 0 makes the newest notification the first child.
        newNotification.transform.SetSiblingIndex(0);
        TextMeshProUGUI realText = newNotification.GetComponentInChildren<TextMeshProUGUI>();
        realText.text = notificationText;
        Notification n = newNotification.GetComponent<Notification>();
        if (notificationType == NotificationType.OK)
        {
            n.okButtons.SetActive(true);
        }
        if (notificationType == NotificationType.YesNo)
        {
            n.yesNoButtons.SetActive(true);
            n.AddYesAction(a);
        }
    }
}
