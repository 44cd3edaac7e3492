using UnityEngine;

public class ParticlePlayer : MonoBehaviour
{
    public static class particleType
    {
        public const int Explosion = 0;
    }

    private static ParticlePlayer s_instance;

    public GameObject[] effects;

    private void Awake()
    {
        s_instance = this;
    }

    private void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }

    public static void PlayEffect(int effectID, Vector3 position, Vector3 forward)
    {
        PlayEffect(effectID, position, forward, null);
    }

    public static void PlayEffect(int effectID, Vector3 position, Vector3 forward, NetworkOwner owner)
    {
        if (!s_instance || s_instance.effects == null || effectID < 0 || effectID >= s_instance.effects.Length)
        {
            return;
        }
        GameObject prefab = s_instance.effects[effectID];
        if (!prefab)
        {
            return;
        }
        Quaternion rotation = forward.sqrMagnitude > 0f ? Quaternion.LookRotation(forward) : Quaternion.identity;
        GameObject effect = Instantiate(prefab, position, rotation);
        if (owner)
        {
            NetworkOwner effectOwner = effect.GetComponent<NetworkOwner>();
            if (!effectOwner)
            {
                effectOwner = effect.AddComponent<NetworkOwner>();
            }
            effectOwner.Init(owner);
        }
    }
}
