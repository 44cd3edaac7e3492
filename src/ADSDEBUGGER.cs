/*
 * In Awake, disables each listed script and the root's RemoveMouse, and caches the root's
 * CameraMovement and Holding.
 */
using UnityEngine;

public class ADSDEBUGGER : MonoBehaviour {

    public MonoBehaviour[] sctipsToDisable;

    CameraMovement camMove;
    Holding holding;

    void Awake() {
        camMove = this.transform.root.GetComponentInChildren<CameraMovement>();
        holding = this.transform.root.GetComponent<Holding>();
        foreach (var item in sctipsToDisable) {
            item.enabled = false;
        }
        // Requires a RemoveMouse on the root object.
        this.transform.root.GetComponent<RemoveMouse>().enabled = false;
    }

    private static ADSDEBUGGER instance;
    public static ADSDEBUGGER Instance {
        get {
            // Instance finds the first ADSDEBUGGER in the scene on first access and caches it.
            if (instance == null) {
                instance = FindObjectOfType<ADSDEBUGGER>();
            }
            return instance;
        }
    }

}
