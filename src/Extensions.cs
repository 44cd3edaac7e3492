/*
 * Extension helpers for finding components and child transforms by name, clearing children and
 * getting or adding a component, plus a marker class and an empty singleton. Every search is
 * depth-first and returns the first hit, so with duplicate names the result depends on sibling
 * order.
 */
using System;
using System.Collections.Generic;
using Landfall.AssetManagement;
using Landfall.TABG;
using Landfall.TABG.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MonoBehaviourExtensions
{
    /// <summary>
    /// Tries the object itself, then its children, then its parents, stopping at the first match.
    /// GetComponentInChildren also checks the object itself, so the second step only adds
    /// descendants.
    /// </summary>
    public static T GetComponentInHierarchy<T>(this MonoBehaviour component) where T : Component
    {
        T c = component.GetComponent<T>();
        if (c != null) return c;
        c = component.GetComponentInChildren<T>();
        if (c != null) return c;
        c = component.GetComponentInParent<T>();
        return c;
    }
}

public static class TransformExtensions
{
    /// <summary>
    /// Checks direct children through Find first, then descends into each child in order, returning
    /// null when no descendant matches. Find also accepts a slash path such as "Arm/Hand".
    /// </summary>
    public static Transform FindChildRecursive(this Transform aParent, string aName)
    {
        var result = aParent.Find(aName);
        if (result != null)
            return result;
        foreach (Transform child in aParent)
        {
            result = child.FindChildRecursive(aName);
            if (result != null)
                return result;
        }
        return null;
    }

    /// <summary>
    /// Collects the direct child match plus the first match inside each child's subtree, so a
    /// subtree holding several matches contributes only one.
    /// </summary>
    public static Transform[] FindChildrenRecursive(this Transform aParent, string aName)
    {
        List<Transform> hits = new List<Transform>();

        var result = aParent.Find(aName);
        if (result != null)
            hits.Add(result);
        foreach (Transform child in aParent)
        {
            result = child.FindChildRecursive(aName);
            if (result != null)
                hits.Add(result);
        }
        return hits.ToArray();
    }
}

public static class TransformExtension
{
    /// <summary>
    /// Tests each child's own name before descending into it, so the search order is strictly
    /// depth-first.
    /// </summary>
    public static Transform FindChildRecursively(this Transform aParent, string name)
    {
        foreach (Transform child in aParent)
        {
            if (child.name == name)
                return child;
            var result = child.FindChildRecursively(name);
            if (result != null)
                return result;
        }
        return null;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the children still exist until then; the
    /// transform is returned for chaining.
    /// </summary>
    public static Transform Clear(this Transform transform)
    {
        foreach (Transform child in transform)
            UnityEngine.Object.Destroy(child.gameObject);
        return transform;
    }

    /// <summary>
    /// Adds the component only when none is present, so repeated calls return the same instance.
    /// </summary>
    public static T GetOrAddComponent<T>(this Component child) where T : Component
    {
        T comp = child.GetComponent<T>();
        if (comp == null)
            comp = child.gameObject.AddComponent<T>();
        return comp;
    }
}

public class DontFadeColorTAG : MonoBehaviour
{

}

public class CursorRefocuser : Singleton<CursorRefocuser>
{
    private void OnApplicationFocus(bool hasFocus)
    {
    }
}
