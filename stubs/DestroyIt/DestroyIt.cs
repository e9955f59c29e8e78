// Stand-in for DestroyIt (destruction asset): Destructible hit points and the scene's ObjectPool.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DestroyIt
{
    public class Destructible : MonoBehaviour
    {
        public float totalHitPoints = 50f;
        public float currentHitPoints = 50f;
        public float ignoreCollisionsUnder = 2f;

        public event Action DestroyedEvent;

        bool _destroyed;

        public void ApplyDamage(float amount)
        {
            if (_destroyed) return;
            currentHitPoints -= amount;
            if (currentHitPoints > 0) return;
            currentHitPoints = 0;
            _destroyed = true;
            DestroyedEvent?.Invoke();
            // Destruction here only fires DestroyedEvent and destroys the object. None of
            // DestroyIt's destroyed prefabs, debris or effects appear.
            Destroy(gameObject);
        }

        public override string Describe() => string.Format(CultureInfo.InvariantCulture, "hp={0:0.0}/{1:0.0}", currentHitPoints, totalHitPoints);
    }

    public class ObjectPool : MonoBehaviour
    {
        public static ObjectPool Instance;

        readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();
        readonly List<GameObject> _pooled = new List<GameObject>();

        void Awake() => Instance = this;

        // position is local to parent; rotation is the world rotation.
        public GameObject Spawn(GameObject originalPrefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            _pooled.RemoveAll(p => p == null);
            var go = _pooled.Find(p => _prefabOf.TryGetValue(p, out var src) && src == originalPrefab);
            if (go != null)
            {
                _pooled.Remove(go);
                go.transform.SetParent(parent, false);
            }
            else
            {
                go = Instantiate(originalPrefab, parent);
                _prefabOf[go] = originalPrefab;
            }
            go.transform.localPosition = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            return go;
        }

        public void PoolObject(GameObject obj)
        {
            obj.SetActive(false);
            obj.transform.SetParent(transform, false);
            if (!_pooled.Contains(obj)) _pooled.Add(obj);
        }

        public override string Describe()
        {
            _pooled.RemoveAll(p => p == null);
            return "pooled=" + _pooled.Count;
        }
    }
}
