/*
 * Extension helpers for GameObjects and Components. They set layers down a hierarchy, get or add
 * components, and copy one component's values onto another by reflection. AddComponent with a
 * template chains AddComponent and GetCopyOf.
 */
using System.Reflection;
using Landfall.TABG.AuntyCheaty;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameObjectExtensions
{
    /// <summary>
    /// An ignorelayer of -1 means nothing is skipped; otherwise objects already on ignorelayer keep
    /// their layer, but their children are still visited. For example, SetLayerRecursively(5, 2)
    /// moves everything to layer 5 except objects on layer 2.
    /// </summary>
    public static void SetLayerRecursively(this GameObject obj, int layer, int ignorelayer = -1)
    {
        if (ignorelayer != -1)
        {
            if (obj.layer != ignorelayer)
            {
                obj.layer = layer;
            }
        }
        else
            obj.layer = layer;

        foreach (Transform child in obj.transform)
            child.gameObject.SetLayerRecursively(layer, ignorelayer);
    }

    public static T FetchComponent<T>(this GameObject obj) where T : Component
    {
        T comp = obj.GetComponent<T>();
        if (comp == null)
        {
            return obj.AddComponent<T>();
        }
        else
        {
            return comp;
        }
    }

    public static T AddComponent<T>(this GameObject go, T template) where T : Component
    {
        // The new component starts with default values and then receives the template's values
        // through GetCopyOf.
        return go.AddComponent<T>().GetCopyOf(template);
    }

    /// <summary>
    /// Copies writable properties and all fields declared on the exact runtime type, public or not.
    /// Inherited members are skipped because of DeclaredOnly. Returns null when the two types
    /// differ.
    /// </summary>
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        System.Type type = comp.GetType();
        if (type != other.GetType()) return null;

        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly;

        PropertyInfo[] pinfos = type.GetProperties(flags);
        foreach (var pinfo in pinfos)
        {
            if (pinfo.CanWrite)
            {
                try
                {
                    pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                }
                catch { } // In case of NotImplementedException being thrown.
            }
        }

        FieldInfo[] finfos = type.GetFields(flags);
        foreach (var finfo in finfos)
        {
            // Unlike the property loop, field copies have no try, so one failing field throws and
            // stops the copy.
            finfo.SetValue(comp, finfo.GetValue(other));
        }

        return comp as T;
    }

    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }
}
