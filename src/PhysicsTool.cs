/*
 * Lets the player grab a rigidbody under the screen centre while the primary action is held. Each
 * physics step it pulls the grabbed point toward a hold point on the camera ray and turns the
 * object with the player or by rotate input. Update reads input: it starts a grab by raycast, sets
 * the rotation and snap flags, applies scroll distance and freeze requests, and releases the
 * object when the button goes up. FixedUpdate turns that state into velocity and rotation, and
 * LateUpdate draws the beam to the hold point. ReleaseObject is the shared teardown that restores
 * interpolation, re-enables the action tool and resets the beam, marker and tooltips.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using FireworksGame.Input;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.Characters.FirstPerson;

public class PhysicsTool : BaseTool
{
    [System.Serializable]
    public class BoolEvent : UnityEvent<bool>
    {
    }

    [System.Serializable]
    public class GrabEvent : UnityEvent<GameObject, RaycastHit>
    {
    }

    [SerializeField] private Camera _camera;

    [Header("LayerMask"), Tooltip("The layer which the gun can grab objects from")]
    [SerializeField]
    private LayerMask _grabLayer;

    private ToolsManager _toolsManager;

    private Laserbeam _laserbeam;

    private Rigidbody _grabbedRigidbody;

    private Transform _grabbedTransform;

    /// <summary>
    /// Hit point relative to the object's pivot, in its local space, so the grabbed spot rather
    /// than the pivot is pulled to the hold point even as the object turns.
    /// </summary>
    private Vector3 _hitOffsetLocal;
    /// <summary>
    /// Distance along the centre ray to the hold point; set from the raycast hit and rebuilt after
    /// each scroll change in FixedUpdate.
    /// </summary>
    private float _currentGrabDistance;
    /// <summary>
    /// Interpolation the body had before the grab; ReleaseObject puts it back.
    /// </summary>
    private RigidbodyInterpolation _initialInterpolationSetting;
    /// <summary>
    /// Object rotation relative to the player, reapplied each step so an untouched object turns
    /// with the player.
    /// </summary>
    private Quaternion _rotationDifference;

    [SerializeField] private Transform _laserStartPoint;

    [Header("Sounds and effects")]
    [SerializeField, SoundGroup, System.Obsolete("Refactor this - as it's shit to have in here!")]
    private string _switchOnSound;

    [Header("Sounds and effects")]
    [SerializeField, SoundGroup, System.Obsolete("Refactor this - as it's shit to have in here!")]
    private string _switchOffSound;

    [SerializeField] private Transform _switch;
    private float _switchOnLocalPositionX = 0.0058f;
    /// <summary>
    /// Read from the scene in Awake; TurnOff tweens the switch back to its X.
    /// </summary>
    private Vector3 _switchOffLocalPosition;

    [Header("Placement")]
    [SerializeField] private PlacementMarker _placementMarker;

    [Header("Rotation Settings")]
    [Tooltip("Transform of the player, that rotations should be relative to"), SerializeField]
    public Transform PlayerTransform;

    [SerializeField] private float _rotationSenstivity = 1.5f;
    public float SnapRotationDegrees = 45f;
    [SerializeField] private float _snappedRotationSens = 15f;
    [SerializeField] private float _rotationSpeed = 5f;
    /// <summary>
    /// Target rotation that RotateGrabbedObject eases toward each physics step.
    /// </summary>
    private Quaternion _desiredRotation = Quaternion.identity;

    [SerializeField,
     Tooltip("Input values above this will be considered and intentional change in rotation")]
    private float _rotationTollerance = 0.8f;

    /// <summary>
    /// Rotation in degrees for the next physics step; filled by Update and cleared at the end of
    /// each FixedUpdate.
    /// </summary>
    private Vector3 _rotationInput = Vector3.zero;
    private bool m_UserRotation;

    /// <summary>
    /// Events fire only on an actual change, and each change broadcasts PlayerLockRotationRequest
    /// so the view can be held still while the object is rotated.
    /// </summary>
    private bool _userRotation
    {
        get { return m_UserRotation; }
        set
        {
            if (m_UserRotation != value)
            {
                m_UserRotation = value;
                OnRotation.Invoke(value);
                Messenger.Broadcast("PlayerLockRotationRequest", new MessengerEventBool(value));
            }
        }
    }

    private bool m_SnapRotation;

    private bool _snapRotation
    {
        get { return m_SnapRotation; }
        set
        {
            if (m_SnapRotation != value)
            {
                m_SnapRotation = value;
                OnRotationSnapped.Invoke(value);
            }
        }
    }

    private bool m_RotationAxis;

    /// <summary>
    /// While snapping, true makes UpdateRotationAxis use the object's own axes instead of the
    /// object axes nearest the player's.
    /// </summary>
    private bool _rotationAxis
    {
        get { return m_RotationAxis; }
        set
        {
            if (m_RotationAxis != value)
            {
                m_RotationAxis = value;
                OnAxisChanged.Invoke(value);
            }
        }
    }

    [Header("Scroll Wheel Object Movement")] [Space(5f), SerializeField]
    private float _scrollWheelSensitivity = 5f;

    [SerializeField, Tooltip("The min distance the object can be from the player")]
    private float _minObjectDistance = 1f;

    [SerializeField, Tooltip("The maximum distance at which a new object can be picked up")]
    private float _maxGrabDistance = 50f;

    private Vector3 _zeroVector3 = Vector3.zero;
    private Vector3 _scrollWheelInput = Vector3.zero;
    private Vector3 _oneVector3 = Vector3.one;
    private Vector3 _zeroVector2 = Vector2.zero;

    private Vector3 _forward;
    public Vector3 CurrentForward
    {
        get { return _forward; }
    }

    private Vector3 _up;
    public Vector3 CurrentUp
    {
        get { return _up; }
    }

    private Vector3 _right;
    public Vector3 CurrentRight
    {
        get { return _right; }
    }

    public Transform CurrentGrabbedTransform
    {
        get { return _grabbedTransform; }
    }

    /// <summary>
    /// Rotate input summed in snap mode until one axis passes _snappedRotationSens.
    /// </summary>
    private Vector3 _lockedRot;
    private bool _distanceChanged;
    /// <summary>
    /// Set when an object is frozen, so it is not grabbed again until the primary button is let go.
    /// </summary>
    private bool _justReleased;
    /// <summary>
    /// Last computed target for the grabbed point; LateUpdate draws the beam to it.
    /// </summary>
    private Vector3 _holdPoint = Vector3.zero;
    private bool _wasKinematic;

    #region Events

    [Header("Events"), Space(10f)] public BoolEvent OnRotation;

    public BoolEvent OnRotationSnapped;

    public BoolEvent OnAxisChanged;

    #endregion

    [Header("Tooltips")]
    public TooltipMetadata GrabTooltip;

    public TooltipMetadata FreezeToolTip;
    public TooltipMetadata BeginRotateToolTip;
    public TooltipMetadata RotateToolTip;
    public TooltipMetadata RotateSnappedToolTip;
    public TooltipMetadata DistanceToolTip;

    private void Awake()
    {
        _toolsManager = GetComponentInParent<ToolsManager>();
        if (_toolsManager == null)
        {
            Debug.LogError("Missing ToolsManager - things cannot work with out it!", this);
        }

        _laserbeam = GetComponentInChildren<Laserbeam>();
        if (_laserbeam == null)
        {
            Debug.LogError("Missing Laserbeam - things cannot work with out it!", this);
        }

        if (_switch == null)
        {
            Debug.LogError("Missing laser switch in physics tool - it doesn't work without!", this);
        }

        if (_placementMarker == null)
        {
            Debug.LogError("PlacementMarker missing", this);
        }

        _switchOffLocalPosition = _switch.localPosition;
    }

    private void Start()
    {
        if (_camera == null)
        {
            Debug.LogError("PhysicsTool missing Camera", this);
            return;
        }

        if (PlayerTransform == null)
        {
            // Fallback so the rotation math still has a frame of reference.
            PlayerTransform = transform;
            Debug.Log("As PlayerTransform is null, it have been set to set to this.transform", this);
        }

        _placementMarker.ResetMarker();
    }

    private Vector3 force;

    private void OnEnable()
    {
        PlayEquipAnimation();

        GrabTooltip.Show();
    }

    private void OnDisable()
    {
        // Switching away mid-grab releases the object without changing its kinematic state.
        ReleaseObject();

        GrabTooltip.Hide();
        FreezeToolTip.Hide();
        BeginRotateToolTip.Hide();
        RotateToolTip.Hide();
        RotateSnappedToolTip.Hide();
        DistanceToolTip.Hide();
    }

    private void Update()
    {
        if (InputManager.Instance.PrimaryActionTriggered)
        {
            TurnOn();
        }

        if (InputManager.Instance.PrimaryActionCanceled)
        {
            TurnOff(true);
        }

        // Letting go of the primary action drops a held object as a dynamic body with continuous
        // collision, and clears the freeze latch so the next press can grab again.
        if (!InputManager.Instance.PrimaryActionPressed)
        {
            if (_grabbedRigidbody != null)
            {
                _grabbedRigidbody.isKinematic = false;
                _grabbedRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                ReleaseObject();
            }

            _justReleased = false;
            return;
        }

        if (_grabbedRigidbody == null)
        {
            // The primary action is always held at this point, so with nothing grabbed this resets
            // the beam, marker and tooltips each frame until a raycast finds a body.
            if (_userRotation || InputManager.Instance.PrimaryActionPressed)
            {
                ReleaseObject();
            }
        }

        // A frozen object stays out of reach until the button is released, because _justReleased
        // is only cleared above.
        if (_grabbedRigidbody == null && !_justReleased)
        {
            RaycastHit hit;

            bool hitSomething = Physics.Raycast(CenterRay(), out hit, _maxGrabDistance, _grabLayer);

            // Only hits that carry a rigidbody can be grabbed; isKinematic is cleared so a frozen
            // object moves again under the velocity set in FixedUpdate.
            if (hitSomething && hit.rigidbody != null)
            {
                _grabbedRigidbody = hit.rigidbody;
                _grabbedRigidbody.isKinematic = false;
                _initialInterpolationSetting = _grabbedRigidbody.interpolation;
                // An object yawed 30 degrees past the player keeps that 30 degree lead as the
                // player turns.
                _rotationDifference = Quaternion.Inverse(PlayerTransform.rotation) * _grabbedRigidbody.rotation;
                _hitOffsetLocal = hit.transform.InverseTransformVector(hit.point - hit.transform.position);
                _currentGrabDistance = hit.distance;
                _grabbedTransform = _grabbedRigidbody.transform;
                _grabbedRigidbody.interpolation = RigidbodyInterpolation.Interpolate;

                // The action tool stays off while an object is held; ReleaseObject turns it back
                // on.
                _toolsManager.DisableActionTool();

                _laserbeam.StartBeam(_grabbedRigidbody.gameObject, hit);
                _placementMarker.ShowMarkerFor(_laserbeam.AttachedEffectTransform);

                GrabTooltip.Hide();
                FreezeToolTip.Show();
                BeginRotateToolTip.Show();
                DistanceToolTip.Show();
            }
        }
        else if (_grabbedRigidbody != null)
        {
            // Holding the interact action means rotation mode; the property setter broadcasts the
            // view lock.
            _userRotation = InputManager.Instance.InteractActionPressed;

            if (InputManager.Instance.InteractActionTriggered)
            {
                // Rotation starts from the current orientation, so entering rotation mode doesn't
                // jump.
                _desiredRotation = _grabbedRigidbody.rotation;

                BeginRotateToolTip.Hide();
                RotateToolTip.Show();
                RotateSnappedToolTip.Show();
            }

            if (InputManager.Instance.InteractActionCanceled)
            {
                BeginRotateToolTip.Show();
                RotateToolTip.Hide();
                RotateSnappedToolTip.Hide();
            }

            if (InputManager.Instance.InteractActionPressed)
            {
                if (InputManager.Instance.RotateSnapTriggered)
                {
                    _snapRotation = true;
                    Vector3 euler = _grabbedRigidbody.transform.rotation.eulerAngles;
                    // Each Euler angle is rounded to the nearest multiple of SnapRotationDegrees;
                    // a yaw of 100 with 45 degree steps gives round(2.22) = 2, so 90.
                    euler.x = Mathf.Round(euler.x / SnapRotationDegrees) * SnapRotationDegrees;
                    euler.y = Mathf.Round(euler.y / SnapRotationDegrees) * SnapRotationDegrees;
                    euler.z = Mathf.Round(euler.z / SnapRotationDegrees) * SnapRotationDegrees;
                    Quaternion snappedRot = Quaternion.Euler(euler);
                    _grabbedRigidbody.MoveRotation(snappedRot);
                    _desiredRotation = snappedRot;
                }
                else if (InputManager.Instance.RotateSnapCanceled)
                {
                    _snapRotation = false;
                }

                var axis = InputManager.Instance.RotateAxisDelta;
                var inputX = axis.x;
                var inputY = axis.y;

                // Deltas at or below _rotationTollerance are ignored; with tolerance 0.8 and
                // sensitivity 1.5, an X delta of 1.0 becomes 1.5 degrees of yaw for the next
                // physics step.
                if (Mathf.Abs(inputX) > _rotationTollerance)
                {
                    _rotationInput.x = inputX * _rotationSenstivity;
                    _rotationInput.z = 0f;
                }

                if (Mathf.Abs(inputY) > _rotationTollerance)
                {
                    _rotationInput.y = inputY * _rotationSenstivity;
                }
            }
            else
            {
                _snapRotation = false;
            }

            float inputValue = InputManager.Instance.Modifier;
            // Scrolling is only allowed while the body is within the range for that direction; see
            // CheckObjectDistance.
            bool scrollAllowed = Mathf.Abs(inputValue) > 0f && CheckObjectDistance(inputValue);
            if (scrollAllowed)
            {
                _distanceChanged = true;

                // Speed is sensitivity × current / max, capped at sensitivity; with the defaults,
                // 5 × 10 / 50 = 1 unit per scroll unit at 10 m and 5 at 50 m.
                var scrollSpeed = Mathf.Clamp(_scrollWheelSensitivity * (1f / (_maxGrabDistance / _currentGrabDistance)), 0f,
                    _scrollWheelSensitivity);

                // This offset moves the hold point along the player's forward, and FixedUpdate
                // folds it into the grab distance.
                _scrollWheelInput = PlayerTransform.forward * scrollSpeed * inputValue;
            }
            else
            {
                _scrollWheelInput = _zeroVector3;
            }

            if (InputManager.Instance.SecondaryActionTriggered)
            {
                // Freeze makes the body kinematic where it is, then releases it; _justReleased
                // stops the same press from grabbing it again.
                _grabbedRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
                _grabbedRigidbody.isKinematic = true;
                _justReleased = true;
                ReleaseObject();
            }
        }
    }

    public void TurnOn()
    {
        Messenger.Broadcast("PlaySoundAtVector3",
            new PlaySoundAtVector3MessengerEvent(_switchOnSound, transform.position));

        _switch.DOLocalMoveX(_switchOnLocalPositionX, 0.07f);
    }

    public void TurnOff(bool playSound)
    {
        if (playSound)
        {
            Messenger.Broadcast("PlaySoundAtVector3",
                new PlaySoundAtVector3MessengerEvent(_switchOffSound, transform.position));
        }

        _switch.DOLocalMoveX(_switchOffLocalPosition.x, 0.07f);
    }

    /// <summary>
    /// Turns the state written by Update into rotation and position; the order matters because
    /// _rotationDifference and the hold distance are rebuilt from the values just used.
    /// </summary>
    private void FixedUpdate()
    {
        if (_grabbedRigidbody)
        {
            Ray centerRay = CenterRay();

            UpdateRotationAxis();

            // Free rotation applies roll, pitch and yaw about the current axes on top of the
            // target rotation, with yaw taken from the negated X input.
            Quaternion inputQuat = Quaternion.AngleAxis(_rotationInput.z, _forward) *
                                   Quaternion.AngleAxis(_rotationInput.y, _right) *
                                   Quaternion.AngleAxis(-_rotationInput.x, _up) *
                                   _desiredRotation;

            // Follow rotation keeps the stored offset from the player's current rotation.
            Quaternion followQuat = PlayerTransform.rotation * _rotationDifference;

            if (_userRotation && _snapRotation)
            {
                // In snap mode, input accumulates until one axis passes _snappedRotationSens (15
                // by default).
                _lockedRot += _rotationInput;

                if (Mathf.Abs(_lockedRot.x) > _snappedRotationSens ||
                    Mathf.Abs(_lockedRot.y) > _snappedRotationSens ||
                    Mathf.Abs(_lockedRot.z) > _snappedRotationSens)
                {
                    // Axes past the threshold get one more SnapRotationDegrees step in their own
                    // direction and the rest are zeroed; an X total of 16 becomes 61, which the
                    // Euler rounding below settles one 45 degree step over instead of rounding
                    // back.
                    for (int i = 0; i < 3; i++)
                    {
                        if (_lockedRot[i] > _snappedRotationSens)
                        {
                            _lockedRot[i] += SnapRotationDegrees;
                        }
                        else if (_lockedRot[i] < -_snappedRotationSens)
                        {
                            _lockedRot[i] += -SnapRotationDegrees;
                        }
                        else
                        {
                            _lockedRot[i] = 0f;
                        }
                    }

                    Quaternion snapRot = Quaternion.AngleAxis(-_lockedRot.x, _up) *
                                         Quaternion.AngleAxis(_lockedRot.y, _right) *
                                         Quaternion.AngleAxis(_lockedRot.z, _forward) * _desiredRotation;
                    Vector3 snappedEuler = snapRot.eulerAngles;
                    snappedEuler.x = Mathf.Round(snappedEuler.x / SnapRotationDegrees) * SnapRotationDegrees;
                    snappedEuler.y = Mathf.Round(snappedEuler.y / SnapRotationDegrees) * SnapRotationDegrees;
                    snappedEuler.z = Mathf.Round(snappedEuler.z / SnapRotationDegrees) * SnapRotationDegrees;
                    _desiredRotation = Quaternion.Euler(snappedEuler);
                    _lockedRot = _zeroVector2;
                }
            }
            else
            {
                // Outside snap rotation, the target is the input rotation while rotating and the
                // follow rotation otherwise.
                _desiredRotation = _userRotation ? inputQuat : followQuat;
            }
            
            // Angular velocity is cleared so that only the eased MoveRotation turns the body.
            _grabbedRigidbody.angularVelocity = _zeroVector3;
            _rotationInput = _zeroVector2;
            // The player-relative offset is rebuilt from the new target, so following resumes from
            // it after rotation ends.
            _rotationDifference = Quaternion.Inverse(PlayerTransform.rotation) * _desiredRotation;
            _holdPoint = centerRay.GetPoint(_currentGrabDistance) + _scrollWheelInput;
            // World position of the grabbed point, from the stored local hit offset.
            var objectPos = _grabbedTransform.TransformVector(_hitOffsetLocal) + _grabbedTransform.position;
            Vector3 toPosition = _holdPoint - objectPos;
            // Velocity that closes 30 percent of the gap per step, capped at 20; with a 0.02 s
            // step, a 0.5 gap gives 7.5 and a 2 gap gives 30, which is capped. Velocity is zeroed
            // first, so VelocityChange sets it outright.
            force = Vector3.ClampMagnitude(toPosition / Time.fixedDeltaTime * 0.3f, 20f);
            _grabbedRigidbody.velocity = _zeroVector3;
            _grabbedRigidbody.AddForce(force, ForceMode.VelocityChange);
            RotateGrabbedObject();

            // After a scroll, the new hold point's distance from the ray origin becomes the grab
            // distance, so the moved distance stays once the scroll offset is cleared.
            if (_distanceChanged)
            {
                _distanceChanged = false;
                _currentGrabDistance = Vector3.Distance(centerRay.origin, _holdPoint);
            }
        }
    }

    private void LateUpdate()
    {
        // Runs after movement, so the beam ends at this frame's hold point.
        _laserbeam.UpdateBeam(_laserStartPoint.transform.position, _holdPoint);
    }

    private void RotateGrabbedObject()
    {
        if (_grabbedRigidbody == null)
        {
            return;
        }
        
        // Eases fixedDeltaTime × _rotationSpeed of the remaining way each step; with the defaults,
        // 0.02 × 5 = 0.1.
        _grabbedRigidbody.MoveRotation(Quaternion.Lerp(_grabbedRigidbody.rotation, _desiredRotation,
        Time.fixedDeltaTime * _rotationSpeed));
    }

    private void UpdateRotationAxis()
    {
        // Outside snap mode, rotations use the player's axes.
        if (!_snapRotation)
        {
            _forward = PlayerTransform.forward;
            _right = PlayerTransform.right;
            _up = PlayerTransform.up;
            return;
        }

        if (_rotationAxis)
        {
            _forward = _grabbedTransform.forward;
            _right = _grabbedTransform.right;
            _up = _grabbedTransform.up;
            return;
        }

        NearestTranformDirection(_grabbedTransform, PlayerTransform, ref _up, ref _forward, ref _right);
    }

    /// <summary>
    /// Picks, from the object's six signed axes, the one nearest the reference up, then forward,
    /// then right, removing each pick and its opposite so the three results are distinct object
    /// axes.
    /// </summary>
    private void NearestTranformDirection(Transform transformToCheck, Transform referenceTransform, ref Vector3 up,
        ref Vector3 forward, ref Vector3 right)
    {
        List<Vector3> directions = new List<Vector3>()
        {
            transformToCheck.forward,
            -transformToCheck.forward,
            transformToCheck.up,
            -transformToCheck.up,
            transformToCheck.right,
            -transformToCheck.right
        };

        up = GetDirectionVector(directions, referenceTransform.up);
        directions.Remove(up);
        directions.Remove(-up);

        forward = GetDirectionVector(directions, referenceTransform.forward);
        directions.Remove(forward);
        directions.Remove(-forward);

        right = GetDirectionVector(directions, referenceTransform.right);
    }

    /// <summary>
    /// Returns the entry with the largest dot product with direction: the first one on ties, or the
    /// zero vector for an empty list.
    /// </summary>
    private Vector3 GetDirectionVector(List<Vector3> directions, Vector3 direction)
    {
        float checkValue = float.NegativeInfinity;
        Vector3 resultVector = Vector3.zero;

        for (int i = 0; i < directions.Count; i++)
        {
            float dot = Vector3.Dot(direction, directions[i]);

            if (dot > checkValue)
            {
                resultVector = directions[i];
                checkValue = dot;
            }
        }

        return resultVector;
    }

    private Ray CenterRay()
    {
        // Viewport (0.5, 0.5) is the screen centre; the z value does not affect the ray.
        return _camera.ViewportPointToRay(_oneVector3 * 0.5f);
    }

    /// <summary>
    /// Pushing away (positive) is allowed up to _maxGrabDistance and pulling in (negative) down to
    /// _minObjectDistance, measured from player to body; zero returns false.
    /// </summary>
    private bool CheckObjectDistance(float direction)
    {
        Vector3 playerPos = PlayerTransform.position;
        Vector3 grabbedPos = _grabbedRigidbody.position;
        float distanceFromPlayer = Vector3.Distance(playerPos, grabbedPos);

        if (direction > 0f)
        {
            return distanceFromPlayer <= _maxGrabDistance;
        }

        if (direction < 0f)
        {
            return distanceFromPlayer >= _minObjectDistance;
        }

        return false;
    }

    private void ReleaseObject()
    {
        // Restores interpolation before dropping the reference; kinematic and collision settings
        // are left to the caller.
        if (_grabbedRigidbody != null)
        {
            _grabbedRigidbody.interpolation = _initialInterpolationSetting;
            _grabbedRigidbody = null;
        }

        _scrollWheelInput = _zeroVector3;
        _grabbedTransform = null;
        // These setters fire their events, so the view lock is lifted on release.
        _userRotation = false;
        _snapRotation = false;

        _toolsManager.EnableActionTool();

        _laserbeam.StopBeam();
        _placementMarker.ResetMarker();

        GrabTooltip.Show();
        FreezeToolTip.Hide();
        BeginRotateToolTip.Hide();
        RotateToolTip.Hide();
        RotateSnappedToolTip.Hide();
        DistanceToolTip.Hide();
    }
}
