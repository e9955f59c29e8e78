/// <summary>
/// Anything whose fuse can be linked to other fuses with the fuse connector tool.
/// </summary>
public interface IHaveFuseConnectionPoint
{
    FuseConnectionPoint ConnectionPoint { get; }
}
