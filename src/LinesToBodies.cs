/*
 * Draws a line from this object to the connected body of each ConfigurableJoint on it, creating
 * one copy of a blueprint LineRenderer per joint at Start, under this object's parent, and moving
 * both endpoints every frame. When a joint, its connected body or its line is gone, the line's
 * object is destroyed and its entry is dropped from the list, so dead links disappear without any
 * other cleanup.
 */
using UnityEngine;
using System.Collections.Generic;

public class LinesToBodies : MonoBehaviour {

    public LineRenderer mLineBlueprint;
    List<LineInfo> mLines;

    class LineInfo
    {
        public ConfigurableJoint mJoint;
        public LineRenderer mLine;

        public LineInfo(ConfigurableJoint cj, LineRenderer line)
        {
            mJoint = cj;
            mLine = line;
        }

        /// <summary>
        /// Sets the position of the line to the correct values
        /// </summary>
        /// <param name="start"></param>
        /// <returns>
        /// True if keep track of line
        /// False if remove line from list
        /// </returns>
        public bool UpdateLine(Vector3 start)
        {
            // Unity's overloaded equality makes destroyed objects compare equal to null, so joints
            // or bodies removed at runtime are caught here as well.
            if (mJoint == null || mJoint.connectedBody == null || mLine == null)
            {
                KillLine();
                return false;
            }

            mLine.SetPosition(0, start);
            mLine.SetPosition(1, mJoint.connectedBody.transform.position);
            return true;
        }

        public void KillLine()
        {
            if (mLine != null)
            {
                Destroy(mLine.gameObject);
            }
        }
    }

	void Start () {

        ConfigurableJoint[] joints = GetComponents<ConfigurableJoint>();
        mLines = new List<LineInfo>();

        for (int i = 0; i < joints.Length; i++)
        {
            mLines.Add(new LineInfo(joints[i], Instantiate(mLineBlueprint, transform.parent)));
        }
        
	}

    void UpdateLines()
    {
        // Iterating backwards means RemoveAt only shifts entries that have already been visited.
        for (int i = mLines.Count - 1; i >= 0; i--)
        {
            if (!mLines[i].UpdateLine(transform.position))
            {
                mLines.RemoveAt(i);
            }
        }
    }

    void Update() {
        UpdateLines();
	}
}
