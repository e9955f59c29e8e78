/*
 * Tints the skybox material by sampling the sky and horizon gradients at the given intensity,
 * where 0 and 1 map to the gradients' ends.
 */
using UnityEngine;

public class SkyboxModule : DNModuleBase
{
    [SerializeField]
    private Gradient skyColor;
    [SerializeField]
    private Gradient horizonColor;

    public override void UpdateModule(float intensity)
    {
        RenderSettings.skybox.SetColor("_SkyTint", skyColor.Evaluate(intensity));
        RenderSettings.skybox.SetColor("_GroundColor", horizonColor.Evaluate(intensity));
    }
}
