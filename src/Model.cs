/*
 * A component whose Start and Update bodies are empty, so it adds no behaviour.
 */
using UnityEngine;

public class Model : MonoBehaviour {

    void Start ()
    {

    }

    void Update ()
    {

    }
}
