/*
 * GO overwrites every material slot of every MeshRenderer under this object's root with
 * materialToChangeTo. It assigns sharedMaterials, so each renderer keeps its slot count.
 */
using UnityEngine;

public class ChangeMaterial : MonoBehaviour
{
    private MeshRenderer[] renderers;

    public Material materialToChangeTo;

    public void GO()
    {
        this.renderers = this.transform.root.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < this.renderers.Length; i++)
        {
            Material[] sharedMaterials = this.renderers[i].sharedMaterials;
            for (int j = 0; j < sharedMaterials.Length; j++)
            {
                sharedMaterials[j] = this.materialToChangeTo;
            }
            this.renderers[i].sharedMaterials = sharedMaterials;
        }
    }
}
