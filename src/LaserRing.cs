/*
 * Shrinks the laser root's x and z scale along shrinkCurve over time. It also sets both materials'
 * vertical texture tiling inversely to the root's current x scale.
 */
using UnityEngine;

public class LaserRing : MonoBehaviour {

	public Transform laserRoot;
	  public Material mat1;
	  public Material mat2;
	  public AnimationCurve shrinkCurve;
	  private float counter;
	  // Use this for initialization
	  void Start () {
	    
	  }
	  
	  // Update is called once per frame
	  void Update () {
	    counter += Time.deltaTime;
	    // Tiling is 30000 divided by the x scale clamped to between 0.1 and 1000. An x scale of 1
	    // gives 30000, and a zero scale cannot cause a division by zero.
	    Vector2 mainScale = new Vector2(mat2.mainTextureScale.x, 30000 / Mathf.Clamp(laserRoot.transform.localScale.x, 0.1f, 1000));
	    mat1.mainTextureScale = mainScale;
	    mat2.mainTextureScale = mainScale;
	    laserRoot.transform.localScale = new Vector3(shrinkCurve.Evaluate(counter), laserRoot.transform.localScale.y, shrinkCurve.Evaluate(counter));
	  }
	}
