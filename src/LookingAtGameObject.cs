/*
 * Each frame, casts a ray through the centre of the camera's view, up to _interactDistance and
 * only against _mask layers. It then fires OnLookingAtGameObjectChanged with the newly seen
 * object, or with null when the ray hits nothing.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class LookAtGameObjectEvent : UnityEvent<GameObject> { }

public class LookingAtGameObject : MonoBehaviour
{
    [SerializeField]
    private float _interactDistance = 10f;
    [SerializeField]
    private LayerMask _mask = 0;
    [SerializeField]
    private Camera _camera;

    private GameObject _currentLookingAtGameObject;
    public GameObject CurrentLookingAtGameObject
    {
        get { return _currentLookingAtGameObject; }
    }

    /// <summary>
    /// Distance of the hit that set the current object; 0 means no object is being tracked.
    /// </summary>
    private float _closestKnownRayHitDistance;
    private bool _canInteract = true;

    [HideInInspector]
    public LookAtGameObjectEvent OnLookingAtGameObjectChanged;

    private void Start()
    {
        if (_camera == null)
        {
            Debug.LogError("LookingAtInteractable: No camera referenced!");
            enabled = false;
        }
    }

    private void Update()
    {
        LookForGameObject();
    }

    private void LookForGameObject()
    {
        RaycastHit hitInfo;
        if (Physics.Raycast(CenterRay(), out hitInfo, _interactDistance, _mask))
        {
            GameObject hitObject = hitInfo.collider.gameObject;

            // Nothing changes while the same object stays hit, or while a different hit is no
            // closer than the recorded one. For example, with 3.0 recorded, another object hit at
            // 4.0 is ignored until the ray misses everything.
            if ((_currentLookingAtGameObject != null && _currentLookingAtGameObject == hitObject) ||
                (_closestKnownRayHitDistance > 0.0f && _closestKnownRayHitDistance <= hitInfo.distance))
            {
                return;
            }

            _closestKnownRayHitDistance = hitInfo.distance;
            // The reset fires null before the new object is announced, so listeners receive two
            // events on each switch.
            ResetCurrentLookingAt();
            _currentLookingAtGameObject = hitObject;
            OnLookingAtGameObjectChanged.Invoke(_currentLookingAtGameObject);
        }
        else
        {
            // This fires null again on every frame in which the ray hits nothing.
            ResetCurrentLookingAt();
        }
    }

    private void ResetCurrentLookingAt()
    {
        _closestKnownRayHitDistance = 0.0f;
        _currentLookingAtGameObject = null;
        OnLookingAtGameObjectChanged.Invoke(null);
    }

    private Ray CenterRay()
    {
        // Viewport x and y of 0.5 give the centre of the screen.
        return _camera.ViewportPointToRay(Vector3.one * 0.5f);
    }
}
