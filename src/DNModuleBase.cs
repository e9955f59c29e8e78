using UnityEngine;

/// <summary>
/// Base for the parts of the scene that follow the day/night intensity.
/// </summary>
public abstract class DNModuleBase : MonoBehaviour
{
    public abstract void UpdateModule(float intensity);
}
