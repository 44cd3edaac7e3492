/*
 * Drives screen damage feedback for a player. TakeDamage adds to damageVelocity. FixedUpdate damps
 * that velocity and pulls it against damageValue like a spring. Update integrates damageValue and
 * maps it onto the vignette color and chromatic aberration while the player has visual control.
 * Hits also play the ParticleParent children facing the hit direction. In the editor, OnDestroy
 * resets these effects on the profile.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;


public class DamageEffects : MonoBehaviour
{
    public PostProcessingProfile post;
    public float damageValue;
    private WobbleShake screenShake;
    public float damageVelocity;
    ParticleParent[] particleParents;
    private Transform hip;
    private PlayerDeath death;
    private HasControl hasControl;
    private Transform comparedTransform;

    // Use this for initialization
    void Start ()
    {
        hasControl = transform.root.GetComponent<HasControl>();
        death = transform.root.GetComponent<PlayerDeath>();
        screenShake = transform.root.GetComponentInChildren<WobbleShake>();
        particleParents = GetComponentsInChildren<ParticleParent>();
        hip = transform.root.GetComponentInChildren<Transform>().transform;
        PlayerCamera camera = transform.root.GetComponentInChildren<PlayerCamera>(true);
        if(camera)
            comparedTransform = transform.root.GetComponentInChildren<IgnoreLocalAxis>(true).transform;
    }

    private void OnDestroy()
    {
        if (!Application.isEditor)
        {
            return;
        }
        post.colorGrading.enabled = false;
        post.depthOfField.enabled = false;
        var vignette = post.vignette.settings;
        vignette.color = Color.white;
        post.vignette.settings = vignette;
        var aberration = post.chromaticAberration.settings;
        aberration.intensity = 0f;
        post.chromaticAberration.settings = aberration;
    }
	
	void Update ()
    {
        
        if (!post)
        {
            return;
        }

        if (hasControl && hasControl.hasVisualControl)
        {
            // Delta time is capped at 0.03, so a long frame adds no more than one 0.03-second
            // step; at 60 fps a velocity of 0.5 adds about 0.17.
            damageValue += damageVelocity * Mathf.Clamp(Time.deltaTime, 0f, .03f) * 20f;
            var vignette = post.vignette.settings;
            // The vignette reaches full red at damageValue 0.33, and the aberration peaks at 0.2.
            vignette.color = Color.Lerp(Color.white, Color.red, Mathf.Clamp(damageValue * 3f, 0f, 1f));
            post.vignette.settings = vignette;
            var aberration = post.chromaticAberration.settings;
            aberration.intensity = Mathf.Clamp(damageValue * 5f, 0f, 1f);
            post.chromaticAberration.settings = aberration;
        }
	}

    void FixedUpdate()
    {
        // Each physics step keeps 60% of the velocity and pulls it back by 5% of damageValue, so
        // the effect rises and then settles.
        damageVelocity *= .6f;
        damageVelocity -= damageValue * .05f;
    }

    public void TakeDamage (Vector3 damage, bool noPart = false)
    {
        Debug.Log(damage);
        // Strength is the magnitude divided by 50, capped at 1; for example, 30 damage adds 0.6,
        // and 50 or more adds 1.
        damage = Vector3.ClampMagnitude(damage, 100);
        float strength = damage.magnitude * .02f;
        strength = Mathf.Clamp(strength, 0, 1);
        damageVelocity += strength;

        if (!noPart)
        {
            // The reversed damage direction is converted into the local space of the
            // IgnoreLocalAxis object found in Start, which is set only when a PlayerCamera exists.
            DirectionalParticles(comparedTransform.InverseTransformDirection(-damage));
        }
    }

    void DirectionalParticles (Vector3 damage)
    {
        for (int i = 0; i < particleParents.Length; i++)
        {
            // Each particle's offset from its parent is compared with the damage direction, both
            // flattened onto the horizontal plane.
            Vector3 compareTransform = particleParents[i].transform.position - particleParents[i].transform.parent.position;
            Vector3 damageLine = damage;
            compareTransform.y = 0;
            damageLine.y = 0;
            // The allowed angle widens with damage, as 15 degrees plus half the magnitude. For
            // example, at magnitude 40 it is 35, and a 20-degree offset gets strength 1 -
            // 20/40*0.5 = 0.75.
            if (Vector3.Angle(compareTransform, damageLine) < (15 + damage.magnitude * .5f))
            {
                float strength = 1 -Vector3.Angle(compareTransform, damageLine)/ (damage.magnitude) * .5f;
                particleParents[i].Play(damage.magnitude, strength);
                
            }
        }
    }
}
