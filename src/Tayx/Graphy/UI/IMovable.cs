/*
 * Contract for placing an implementer at a given GraphyManager module position.
 */
using Tayx.Graphy.Utils.NumString;
using UnityEngine;

namespace Tayx.Graphy.UI
{
    public interface IMovable
    {
        void SetPosition(GraphyManager.ModulePosition newModulePosition);
    }
}
