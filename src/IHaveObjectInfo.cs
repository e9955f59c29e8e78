using UnityEngine;

/// <summary>
/// Anything the player can look at and get a name for.
/// </summary>
public interface IHaveObjectInfo
{
    string Name { get; }
    GameObject GameObject { get; }
}
