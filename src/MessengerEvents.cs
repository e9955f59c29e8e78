using UnityEngine;

// The arguments of the Messenger's typed messages.

public class MessengerEventObjectInfo
{
    /// <summary>
    /// Null when the player looks at nothing with object info.
    /// </summary>
    public IHaveObjectInfo ObjectInfo { get; private set; }

    public MessengerEventObjectInfo(IHaveObjectInfo objectInfo)
    {
        ObjectInfo = objectInfo;
    }
}

public class MessengerEventBool
{
    public bool Value { get; private set; }

    public MessengerEventBool(bool value)
    {
        Value = value;
    }
}

public class PlaySoundMessengerEvent
{
    public string SoundGroup { get; private set; }
    public Transform Transform { get; private set; }
    /// <summary>
    /// Heard everywhere alike, not placed in the world.
    /// </summary>
    public bool IsGlobal { get; private set; }
    /// <summary>
    /// The sound moves with the transform instead of staying where the transform is now.
    /// </summary>
    public bool FollowTransform { get; private set; }

    public PlaySoundMessengerEvent(string soundGroup, Transform transform, bool isGlobal, bool followTransform)
    {
        SoundGroup = soundGroup;
        Transform = transform;
        IsGlobal = isGlobal;
        FollowTransform = followTransform;
    }
}

public class StopSoundMessengerEvent
{
    public string SoundGroup { get; private set; }
    public Transform Transform { get; private set; }

    public StopSoundMessengerEvent(string soundGroup, Transform transform)
    {
        SoundGroup = soundGroup;
        Transform = transform;
    }
}

public class PlaySoundAtVector3MessengerEvent
{
    public string SoundGroup { get; private set; }
    public Vector3 Position { get; private set; }
    public bool IsGlobal { get; private set; }

    public PlaySoundAtVector3MessengerEvent(string soundGroup, Vector3 position, bool isGlobal = false)
    {
        SoundGroup = soundGroup;
        Position = position;
        IsGlobal = isGlobal;
    }
}

public class ActivateSpawnToolEvent
{
    public BaseEntityMetadata Item { get; private set; }

    public ActivateSpawnToolEvent(BaseEntityMetadata item)
    {
        Item = item;
    }
}

public class ToolMenuItemSelectedMessengerEvent
{
    public enum ToolMenuItemType
    {
        None,
        HandTool,
        PhysicsTool,
        IgnitorTool,
        FuseConnectionTool
    }

    public ToolMenuItemType Type { get; private set; }

    public ToolMenuItemSelectedMessengerEvent(ToolMenuItemType type)
    {
        Type = type;
    }
}
