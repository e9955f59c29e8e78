using FireworksGame;
using UnityEngine;

/// <summary>
/// Pushes rigidbodies, damages destructibles and heats flammables within the radius; each effect
/// falls off linearly from full at the centre to nothing at the radius. This object and its parents
/// are left out.
/// </summary>
public class ExplosionPhysicsForceEffect : MonoBehaviour
{
    [SerializeField] private float _radius = 5f;
    [SerializeField, Tooltip("Impulse at the centre.")] private float _force = 15f;
    [SerializeField, Tooltip("Damage at the centre.")] private float _damage = 100f;
    [SerializeField, Tooltip("Fire force at the centre.")] private float _heat = 1500f;

    public void ApplyExplosionForce(bool applyForce, bool applyDamage, bool applyHeat)
    {
        var center = transform.position;

        if (applyForce)
        {
            foreach (var body in FindObjectsOfType<Rigidbody>())
            {
                var falloff = GetFalloff(body.transform, body.position);
                if (falloff > 0f)
                {
                    var direction = body.position - center;
                    direction = direction == Vector3.zero ? Vector3.up : direction.normalized;
                    body.AddForce(direction * _force * falloff, ForceMode.Impulse);
                }
            }
        }

        if (!applyDamage && !applyHeat)
        {
            return;
        }

        foreach (var behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            var falloff = GetFalloff(behaviour.transform, behaviour.transform.position);
            if (falloff <= 0f)
            {
                continue;
            }

            if (applyDamage && behaviour is IDestructible destructible && !destructible.IsDestroyed)
            {
                destructible.ApplyDamage(_damage * falloff);
            }

            if (applyHeat && behaviour is IFlammable flammable)
            {
                flammable.ApplyFireForce(_heat * falloff);
            }
        }
    }

    /// <summary>
    /// 1 at the centre, 0 at or beyond the radius and for this object and its parents.
    /// </summary>
    private float GetFalloff(Transform target, Vector3 position)
    {
        for (var own = transform; own != null; own = own.parent)
        {
            if (own == target)
            {
                return 0f;
            }
        }

        var distance = Vector3.Distance(transform.position, position);
        return Mathf.Clamp01(1f - distance / _radius);
    }
}
