/*
 * Detaches every child to the scene root on Awake. The children are collected first because
 * reparenting shrinks childCount during the loop.
 */
using UnityEngine;

public class SetChildrenFree : MonoBehaviour
{
    void Awake()
    {
        Transform[] children = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            children[i] = transform.GetChild(i);
        }
        for (int i = 0; i < children.Length; i++)
        {
            children[i].SetParent(null);
        }
    }
}
