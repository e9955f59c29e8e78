/*
 * Passes damage to a DestroyIt Destructible on the same object only through ApplyDamage, dropping
 * amounts below a set threshold. It sets IsDestroyed once the destructible raises its
 * DestroyedEvent.
 */
using DestroyIt;
using UnityEngine;
using UnityEngine.Serialization;

namespace FireworksGame
{
    [RequireComponent(typeof(Destructible))]
    public class DestroyItDestructibleWrapper : MonoBehaviour, IDestructible
    {
        [Header("General")]
        [SerializeField]
        [Tooltip("Only damage bigger than this value are actually applied.")]
        private float _ignoreDamageUnder = 0;

        private Destructible _destructible;

        public bool IsDestroyed { get; private set; }

        private void Awake()
        {
            _destructible = GetComponent<Destructible>();
            if (_destructible == null)
            {
                Debug.LogError("DestroyItDestructibleWrapper is missing component 'Destructible' and can't work with out it!");
            }

            // Raises the collision cutoff to the largest float, so any collision falls under it
            // and ApplyDamage is the way damage gets in.
            _destructible.ignoreCollisionsUnder = float.MaxValue;
            _destructible.DestroyedEvent += () =>
            {
                IsDestroyed = true;
            };
        }

        public void ApplyDamage(float damage)
        {
            // The test is inclusive. With the default threshold of 0, a damage of 0 or more is
            // passed on and a negative one is dropped.
            if (damage >= _ignoreDamageUnder)
            {
                _destructible.ApplyDamage(damage);
            }
        }
    }
}
