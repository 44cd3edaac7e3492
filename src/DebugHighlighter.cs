/*
 * Switches on the Highlighter of this object with white every frame, so it stays lit.
 */
using HighlightingSystem;
using UnityEngine;

public class DebugHighlighter : MonoBehaviour
{
    private Highlighter ligher;

    private void Start()
    {
        this.ligher = base.GetComponent<Highlighter>();
    }

    private void Update()
    {
        this.ligher.On(Color.white);
    }
}
