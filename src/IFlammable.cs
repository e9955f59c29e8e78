/// <summary>
/// Anything that heats up from fire force and may burst into fire.
/// </summary>
public interface IFlammable
{
    void ApplyFireForce(float fireForce);
}
