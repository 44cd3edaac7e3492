/*
 * Test component that hides objs through the mesh baker on frame 100 and shows them again on frame
 * 200, applying each change right away. Each step runs once because it needs an exact frame count.
 */
using UnityEngine;

/// <summary>
/// DO NOT ADD - CLASS FOR TESTING
/// </summary>
public class MB2_TestShowHide : MonoBehaviour {
    public MB3_MeshBaker mb;
    public GameObject[] objs;

    void Update() {
        if (Time.frameCount == 100) {
            mb.ShowHide(null, objs);
            mb.ApplyShowHide();
            Debug.Log("should have disappeared");
        }

        if (Time.frameCount == 200) {
            mb.ShowHide(objs, null);
            mb.ApplyShowHide();
            Debug.Log("should show");
        }
    }
}
