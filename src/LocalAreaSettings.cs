/*
 * Editor asset holding loading settings: collection list size, distance from CenterPoint, tile and
 * display flags, and the current scene collections.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

public class LocalAreaSettings : ScriptableObject
{
    public int listSizeCollections;
    public int distanceFromCenter;
    public bool tiles;
    public bool collectionsCollapsed = true;
    public List<SceneCollection> currentCollections = new List<SceneCollection>();
    public Vector3 CenterPoint;

    public bool showLoadingPoint = true;
}
