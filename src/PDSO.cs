/*
 * Base for prop modifiers; a subclass's Stop override runs when PDSOBJ sees the prop settle.
 */
using UnityEngine;
public class PDSO : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void Stop()
    {

    }
}
