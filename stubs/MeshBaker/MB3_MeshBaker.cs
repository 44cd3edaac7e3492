// Stand-in for Mesh Baker (global MB3_MeshBaker): show/hide requests are recorded and applied to the objects' renderers.
using System.Collections.Generic;
using UnityEngine;

public class MB3_MeshBaker : MonoBehaviour
{
    private readonly List<GameObject> m_ToShow = new List<GameObject>();
    private readonly List<GameObject> m_ToHide = new List<GameObject>();
    public readonly List<string> Calls = new List<string>();

    public void ShowHide(GameObject[] showObjs, GameObject[] hideObjs)
    {
        Calls.Add("ShowHide");
        if (showObjs != null)
        {
            m_ToShow.AddRange(showObjs);
        }
        if (hideObjs != null)
        {
            m_ToHide.AddRange(hideObjs);
        }
    }

    // The baked mesh is not real, so the change shows on the source objects' renderers.
    public void ApplyShowHide()
    {
        Calls.Add("ApplyShowHide");
        foreach (GameObject go in m_ToShow)
        {
            SetRenderers(go, true);
        }
        foreach (GameObject go in m_ToHide)
        {
            SetRenderers(go, false);
        }
        m_ToShow.Clear();
        m_ToHide.Clear();
    }

    private static void SetRenderers(GameObject go, bool on)
    {
        if (go == null)
        {
            return;
        }
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = on;
        }
    }
}
