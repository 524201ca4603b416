/*
 * Holds the data for one item panel particle effect: its type, strength and position. It offers a
 * default (forge type, intensity 1, at the origin), a constructor taking each field, and a copy
 * constructor.
 */
using UnityEngine;

public class ItemPanelEffect
{
    public ParticleEffectsType type;
    public float intensity;
    public Vector3 position;

    public ItemPanelEffect()
    {
        type = ParticleEffectsType.forge;
        intensity = 1;
        position = new Vector3(0, 0, 0);
    }

    public ItemPanelEffect(ParticleEffectsType type1, float intensity1, Vector3 position1)
    {
        type = type1;
        intensity = intensity1;
        position = position1;
    }

    public ItemPanelEffect(ItemPanelEffect ipe)
    {
        type = ipe.type;
        intensity = ipe.intensity;
        position = ipe.position;
    }

}
