/*
 * Contract for setting a GraphyManager module state, with a silentUpdate flag.
 */
namespace Tayx.Graphy.UI
{
    public interface IModifiableState
    {
        void SetState(GraphyManager.ModuleState newState, bool silentUpdate);
    }
}
