using UnityEngine;

/// <summary>
/// Anything that takes ignition, e.g. from the torch or a fire; the amounts add up per object.
/// </summary>
public interface IIgniteable
{
    void Ignite(float ignitionForce);
    Transform IgnitePositionTransform { get; }
}
