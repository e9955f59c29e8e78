/*
 * While a target is set, draws a thin line from it straight down to the first surface below and
 * places a small sphere cursor at that point. ShowMarkerFor sets the target and shows both;
 * ResetMarker clears the target and hides them. Update works out the ground point from a downward
 * raycast each frame.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class PlacementMarker : MonoBehaviour
{
    [Header("General")]
    [SerializeField]
    private Material _lineMaterial;
    [SerializeField]
    private LayerMask _collisionLayers;

    private LineRenderer _line;
    private GameObject _cursor;

    private Transform _targetTransform;
    public bool HaveTarget
    {
        get { return _targetTransform != null; }
    }

    private void Awake()
    {
        _line = GetComponent<LineRenderer>();
        // The line has two points: the target and the ground point beneath it.
        _line.positionCount = 2;
        _line.startWidth = 0.01f;
        _line.endWidth = 0.01f;
        _line.material = _lineMaterial;
        _line.enabled = false;

        _cursor = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        _cursor.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);
        _cursor.transform.SetParent(transform);
        _cursor.GetComponent<MeshRenderer>().material = _lineMaterial;

        // The cursor's collider is removed so the sphere takes no part in physics or raycasts.
        Destroy(_cursor.GetComponent<Collider>());
    }

    private void Update()
    {
        if (HaveTarget)
        {
            // Fallback used when nothing lies within 10 units below: the target's x and z at
            // height 0.
            var targetPositionFlat = new Vector3(_targetTransform.position.x, 0.0f, _targetTransform.position.z);
            // RaycastAll returns hits in no guaranteed order, so they are sorted to take the nearest
            // non-target hit.
            var hits = Physics.RaycastAll(_targetTransform.position, Vector3.down, 10.0f, _collisionLayers).OrderBy(hit => hit.distance).ToArray();
            for (int i = 0; i < hits.Length; i++)
            {
                // Hits on the target's own transform are skipped, so the line doesn't end on the
                // object it starts from.
                if (hits[i].transform != _targetTransform)
                {
                    targetPositionFlat = hits[i].point;
                    break;
                }
            }

            _line.SetPosition(0, _targetTransform.position);
            _line.SetPosition(1, targetPositionFlat);
            _cursor.transform.position = targetPositionFlat;
        }
    }

    public void ShowMarkerFor(Transform target)
    {
        _targetTransform = target;
        _cursor.SetActive(true);
        _line.enabled = true;
    }

    public void ResetMarker()
    {
        _targetTransform = null;
        _cursor.SetActive(false);
        _line.enabled = false;
    }
}
