/*
 * Springs a RectTransform's sizeDelta toward targetScale. UpdateVelocity adds the remaining gap to
 * velocity and damps it by drag, either on the physics step or every frame depending on
 * useFixedUpdate. Update then moves the size by velocity times spring times the frame time, capped
 * at 0.05 seconds. With hardTarget set, once the size is farther from its start than the target
 * was, it snaps to the target and the velocity bounces back scaled by hitFriction.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhysicsLerpToLocalScale : MonoBehaviour 
{
	public OneShotSFX hitTargetSound;
	public float hitFriction = 0.5f;
	public float killVelocity = 0.1f;
	public float spring = 10f;
	public float drag = 0.8f;
	public bool hardTarget;
	public Vector2 targetScale;
	public bool useFixedUpdate = true;
	public bool unscaled;
	Vector2 velocity;
	Vector2 startScale;
	float startDistToTarget;
	RectTransform rectTransform;
	
	private int soundPlays;
	
    private void Awake()
    {
        rectTransform = this.transform as RectTransform;
    }

    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Call this again after changing targetScale, so the overshoot test uses the new start and
    /// distance.
    /// </summary>
    public void Initialize()
    {
        startScale = rectTransform.sizeDelta;
        startDistToTarget = Vector2.Distance(startScale, targetScale);
    }

    /// <summary>
    /// With drag 0.8, a gap of 100 and zero velocity gives velocity 80; at spring 10 and a 0.02 s
    /// frame, the size then moves 16.
    /// </summary>
    void UpdateVelocity()
    {
        var delta = targetScale - rectTransform.sizeDelta;
        velocity += delta;
        velocity *= drag;
    }

    private void FixedUpdate()
    {
        if (useFixedUpdate)
        {
            UpdateVelocity();
        }
    }

    public void AddForce(Vector2 force)
    {
        velocity += force;
    }

    private Vector2 DeltaPos()
    {
        return (velocity * spring) * Mathf.Clamp((unscaled ? Time.unscaledDeltaTime : Time.deltaTime), 0, 0.05f);
    }

    private void Update()
    {
        if (!useFixedUpdate)
            UpdateVelocity();

        var deltaPos = DeltaPos();

        rectTransform.sizeDelta += deltaPos;
        
        if (hardTarget)
        {
            float dist = Vector2.Distance(startScale, rectTransform.sizeDelta);
								
            if (dist > startDistToTarget)
            {
                Debug.Log("SWITCH");
                velocity = -velocity * hitFriction;

                if (velocity.magnitude < killVelocity)
				{
					velocity = Vector2.zero;
				}
				
				// The hit sound plays at most once, because soundPlays is never reset.
				if(soundPlays < 1 && hitTargetSound)
				{
					hitTargetSound.Play();
					soundPlays++;
				}

                rectTransform.sizeDelta = targetScale;
            }
        }
    }
}
