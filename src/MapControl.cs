/*
 * Zooms and pans a map with the scroll wheel and left-mouse drag while the map object is active.
 * Start needs child 0 (the scaled map) to have its own child 0 (the panned part). Zoom and Move
 * add to velocities that FixedUpdate damps by 0.6 per physics step, which gives eased, springy
 * motion.
 */
using UnityEngine;

public class MapControl : MonoBehaviour
{
	private void Start()
	{
		this.mapObject = base.transform.GetChild(0);
		this.mapObjectMove = this.mapObject.GetChild(0);
	}

	private void Update()
	{
		if (!this.mapObject.gameObject.activeSelf)
		{
			return;
		}
		this.Zoom();
		this.Move();
	}

	private void Move()
	{
		if (Input.GetKey(KeyCode.Mouse0))
		{
			// While the button is held, mouse movement adds to the pan velocity and is not set
			// directly.
			this.moveVelocity.y = this.moveVelocity.y + Input.GetAxis("Mouse Y");
			this.moveVelocity.x = this.moveVelocity.x + Input.GetAxis("Mouse X");
		}
		// Panning is divided by zoom, so a drag covers the same screen distance at any scale.
		this.mapObjectMove.transform.localPosition += new Vector3(this.moveVelocity.x, this.moveVelocity.y, 0f) * Time.deltaTime * 300f / this.currentZoomLevel;
		// The pan limit grows as the square root of (zoom minus 1). For example, zoom 5 with
		// xScale 100 allows ±200. At zoom 1 or below, panning is held at 0.
		float xLimit = Mathf.Pow(Mathf.Clamp(this.currentZoomLevel - 1f, 0f, 99909f), 0.5f) * this.xScale;
		float yLimit = Mathf.Pow(Mathf.Clamp(this.currentZoomLevel - 1f, 0f, 99999f), 0.5f) * this.yScale;
		this.mapObjectMove.transform.localPosition = new Vector3(Mathf.Clamp(this.mapObjectMove.transform.localPosition.x, -xLimit, xLimit), Mathf.Clamp(this.mapObjectMove.transform.localPosition.y, -yLimit, yLimit), 0f);
	}

	private void Zoom()
	{
		// The step grows with the current zoom. For example, scroll 0.1 at zoom 1 gives 0.1 × 2.8
		// × 1.5 = 0.42, and zooming in then multiplies it by 1.15 to 0.483.
		float zoomStep = Input.GetAxis("Mouse ScrollWheel") * (0.8f + this.currentZoomLevel * 2f) * 1.5f;
		if (zoomStep > 0f)
		{
			zoomStep *= 1.15f;
		}
		// The target moves by half the step and stays within 1 to 20.
		this.targetZoomLevel += zoomStep * 0.5f;
		this.targetZoomLevel = Mathf.Clamp(this.targetZoomLevel, 1f, 20f);
		this.zoomVelocity += zoomStep * 5f;
		float zoomGap = this.targetZoomLevel - this.currentZoomLevel;
		// The gap to the target is capped at ±15 before it pulls the velocity at 250 per second
		// per unit of gap.
		zoomGap = Mathf.Clamp(zoomGap, -15f, 15f);
		this.zoomVelocity += zoomGap * Time.deltaTime * 250f;
		this.currentZoomLevel += this.zoomVelocity * Time.deltaTime;
		// The current zoom may overshoot the target range slightly, to between 0.95 and 25.
		this.currentZoomLevel = Mathf.Clamp(this.currentZoomLevel, 0.95f, 25f);
		this.mapObject.transform.localScale = this.currentZoomLevel * Vector3.one;
	}

	private void FixedUpdate()
	{
		this.zoomVelocity *= 0.6f;
		this.moveVelocity *= 0.6f;
	}

	private float mapScale;

	private Transform mapObject;

	private Transform mapObjectMove;

	private Vector2 moveVelocity;

	public AnimationCurve xCurve;

	public AnimationCurve yCurve;

	public float xScale;

	public float yScale;

	private float zoomVelocity = 1f;

	private float targetZoomLevel = 1f;

	private float currentZoomLevel = 1f;
}
