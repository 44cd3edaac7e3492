// Stand-in for the PelbeRa decal package (PelbeRa.Decals): the projection property type.
namespace PelbeRa.Decals
{
    public enum PropertyType
    {
        Color,
        Float,
        Combo,
    }
}
