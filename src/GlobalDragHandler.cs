/*
 * Holds a list of DragHandler objects behind a static Instance accessor.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalDragHandler : MonoBehaviour
{
    List<DragHandler> m_dragHandlers = new List<DragHandler>();
    private static GlobalDragHandler m_instance;

    public static GlobalDragHandler Instance
    {
        get
        {
            return m_instance;
        }
    }
}
