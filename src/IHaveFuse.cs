/// <summary>
/// Anything that is lit through a fuse.
/// </summary>
public interface IHaveFuse
{
    Fuse GetFuse();
}
