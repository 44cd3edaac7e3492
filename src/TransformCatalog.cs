using System.Collections.Generic;
using UnityEngine;

public class TransformCatalog : Dictionary<string, Transform>
{
    public enum RigType
    {
        Human
    }

    public TransformCatalog(Transform root, RigType rig)
    {
        if (root)
        {
            Catalog(root);
        }
    }

    private void Catalog(Transform t)
    {
        if (!ContainsKey(t.name))
        {
            Add(t.name, t);
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Catalog(t.GetChild(i));
        }
    }
}
