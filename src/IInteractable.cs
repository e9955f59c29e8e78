/// <summary>
/// Anything the player can interact with.
/// </summary>
public interface IInteractable
{
    void Interact();
}
