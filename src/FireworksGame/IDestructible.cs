/*
 * Contract for objects that take float damage and report when destroyed.
 */
using UnityEngine;

namespace FireworksGame
{
    public interface IDestructible
    {
        void ApplyDamage(float damage);
        bool IsDestroyed { get; }
    }
}
