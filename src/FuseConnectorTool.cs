/*
 * Lets the player link fuses together. Pressing the primary action on a connection point whose
 * fuse is neither used nor ignited first makes that point the source. Each later press on a point
 * of another fuse spawns a FuseConnection between the two fuses and moves the source to that
 * point, so presses chain connections. The secondary action on a point, with no source held,
 * destroys every connection touching that fuse; it always drops the source. Connections are found
 * by scanning FuseConnection children of FireworksManager, where new ones are also parented, and a
 * modifier input steps through the fuse types that set the text and materials.
 */
using DarkTonic.MasterAudio;
using FireworksGame.Input;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class FuseConnectorTool : BaseTool
{
    [Header("UI")]
    [SerializeField] private TMP_Text _fuseTypeText;

    [Header("Sounds")]
    [SerializeField, SoundGroup] private string _fuseConnectionStripSound;
    [SerializeField, SoundGroup] private string _fuseTypeSelectedSound;

    [Header("Common")]
    [SerializeField] private Transform _fuseConnectionPointAtTool;
    [SerializeField] private LookingAtGameObject _lookingAtGameObject;
    [SerializeField] private FuseConnection _fuseConnectionPrefab;
    /// <summary>
    /// Point under the crosshair, set from the looking-at event; null when the looked-at object has
    /// no IHaveFuseConnectionPoint.
    /// </summary>
    private FuseConnectionPoint _currentLookingAtFuseConnectionPoint;
    /// <summary>
    /// Pending start of the next connection; while non-null, the line to the tool is drawn and the
    /// cancel tooltip is up.
    /// </summary>
    private FuseConnectionPoint _currentSourceFuseConnectionPoint;

    [SerializeField] private FuseConnectionMetadata[] _fuseConnectionTypes;
    private FuseConnectionMetadata _currentFuseConnectionType;
    /// <summary>
    /// Index into _fuseConnectionTypes, kept within 0..Length-1 by the clamp in UpdateFuseType.
    /// </summary>
    private int _currentFuseConnectionTypeIndex = 0;

    [SerializeField] private LineRenderer _fuseToToolLineRenderer;
    [SerializeField] private Renderer _toolTipRenderer;

    [Header("Tooltips")]
    public TooltipMetadata BeginConnectFuseTooltip;
    public TooltipMetadata CancelConnectFuseTooltip;
    public TooltipMetadata DetachConnectedFusesToolTip;
    public TooltipMetadata SwitchFuseTypeToolTip;

    public static event System.Action OnFuseConnectorToolEnabled;
    public static event System.Action OnFuseConnectorToolDisabled;

    private void Awake()
    {
        // Applies the first type before any Update so the text and materials match index 0; this
        // needs at least one entry in _fuseConnectionTypes.
        SetFuseConnection(0);
    }

    private void Start()
    {
        if (_fuseTypeText == null)
        {
            Debug.LogError("Missing Fusetime text", this);
        }

        if (_lookingAtGameObject == null)
        {
            Debug.LogError("Missing 'LookingAtGameObject'", this);
        }

        if (_fuseToToolLineRenderer == null)
        {
            Debug.LogError("Missing LineRenderer", this);
        }

        if (_fuseConnectionTypes == null || _fuseConnectionTypes.Length == 0)
        {
            Debug.LogError("Yo, we are missing some FuseConnectionMetadata here", this);
        }

        // The line stays hidden until a source is chosen in Update.
        _fuseToToolLineRenderer.enabled = false;
    }

    private void OnEnable()
    {
        _lookingAtGameObject.OnLookingAtGameObjectChanged.AddListener(OnLookingAtGameObjectChanged);

        OnFuseConnectorToolEnabled?.Invoke();

        PlayEquipAnimation();

        // A source kept from before the tool was disabled is resumed only if its fuse is still
        // unused and unignited; otherwise it is dropped so no connection starts from a spent fuse.
        if (_currentSourceFuseConnectionPoint != null && !_currentSourceFuseConnectionPoint.Fuse.IsUsed && !_currentSourceFuseConnectionPoint.Fuse.IsIgnited)
        {
            CancelConnectFuseTooltip.Show();
        }
        else
        {
            CancelConnectFuseTooltip.Hide();
            ClearSelection();
        }

        SwitchFuseTypeToolTip.Show();
    }

    private void OnDisable()
    {
        _lookingAtGameObject.OnLookingAtGameObjectChanged.RemoveListener(OnLookingAtGameObjectChanged);

        OnFuseConnectorToolDisabled?.Invoke();

        BeginConnectFuseTooltip.Hide();
        CancelConnectFuseTooltip.Hide();
        DetachConnectedFusesToolTip.Hide();
        SwitchFuseTypeToolTip.Hide();
    }

    private void OnLookingAtGameObjectChanged(GameObject lookingAtObject)
    {
        // A null object and a missing component both give a null point.
        _currentLookingAtFuseConnectionPoint = lookingAtObject?.GetComponent<IHaveFuseConnectionPoint>()?.ConnectionPoint;

        UpdateTooltips();
    }

    private void UpdateTooltips()
    {
        if (_currentLookingAtFuseConnectionPoint != null)
        {
            // The begin hint is hidden when looking at the point already chosen as source, since
            // pressing there adds nothing.
            if (_currentLookingAtFuseConnectionPoint != _currentSourceFuseConnectionPoint)
            {
                BeginConnectFuseTooltip.Show();
            }
            else
            {
                BeginConnectFuseTooltip.Hide();
            }

            // The detach hint shows only when the looked-at fuse has at least one connection.
            var isAnyFuseConnected = GetFuseConnections(_currentLookingAtFuseConnectionPoint.Fuse).Any();
            if (isAnyFuseConnected)
            {
                DetachConnectedFusesToolTip.Show();
            }
            else
            {
                DetachConnectedFusesToolTip.Hide();
            }
        }
        else
        {
            BeginConnectFuseTooltip.Hide();
            DetachConnectedFusesToolTip.Hide();
        }
    }

    private void Update()
    {
        UpdateFuseType();

        if (_currentLookingAtFuseConnectionPoint != null && !_currentLookingAtFuseConnectionPoint.Fuse.IsUsed &&
            !_currentLookingAtFuseConnectionPoint.Fuse.IsIgnited && InputManager.Instance.PrimaryActionPressed)
        {
            // First press: with no source yet, the looked-at point becomes the source and the line
            // to the tool appears.
            if (_currentSourceFuseConnectionPoint == null)
            {
                //store current source
                SetCurrentSourceFuseConnectionPoint(_currentLookingAtFuseConnectionPoint);

                // sound
                PlayFuseConnectionSound(_currentLookingAtFuseConnectionPoint.transform.position);

                // view line
                _fuseToToolLineRenderer.enabled = true;
            }
            else if (_currentSourceFuseConnectionPoint.Fuse != _currentLookingAtFuseConnectionPoint.Fuse)
            {
                // Presses on another point of the same fuse skip this branch. The check runs both
                // ways, so A–B and B–A count as one link and a repeated press never doubles it.
                var connectionExists = FuseConnectionExists(_currentSourceFuseConnectionPoint.Fuse, _currentLookingAtFuseConnectionPoint.Fuse);
                if (!connectionExists)
                {
                    // Parenting under FireworksManager is what lets FuseConnectionExists and
                    // GetFuseConnections find this connection later.
                    var fuseConnection = Instantiate(_fuseConnectionPrefab, FireworksManager.Instance.transform);
                    fuseConnection.SetupConnection(_currentSourceFuseConnectionPoint.Fuse, _currentLookingAtFuseConnectionPoint.Fuse, _currentFuseConnectionType);

                    PlayFuseConnectionSound(_currentLookingAtFuseConnectionPoint.transform.position);
                }

                // The target point becomes the new source whether or not a link was made, so
                // pressing fuses 1, 2, 3 in turn builds 1–2 and then 2–3.
                SetCurrentSourceFuseConnectionPoint(_currentLookingAtFuseConnectionPoint);
            }

            // Refreshes the hints, since the source and the set of connections may have changed.
            UpdateTooltips();
        }

        if (InputManager.Instance.SecondaryActionTriggered)
        {
            // Detaching runs only when no source is pending, so a secondary press during a
            // connection just cancels it.
            if(_currentLookingAtFuseConnectionPoint != null && _currentSourceFuseConnectionPoint == null)
            {
                ClearAllFuseConnections(_currentLookingAtFuseConnectionPoint);
                DetachConnectedFusesToolTip.Hide();
            }

            // Always drops the source and hides the line.
            ClearSelection();
        }
    }

    private bool FuseConnectionExists(Fuse fuseA, Fuse fuseB)
    {
        var existingFuseConnections = FireworksManager.Instance.transform.GetComponentsInChildren<FuseConnection>();

        // && binds tighter than ||, so this matches (A,B) or (B,A).
        return existingFuseConnections.Any(x => (x.FuseA == fuseA) && (x.FuseB == fuseB) || (x.FuseA == fuseB) && (x.FuseB == fuseA));
    }

    private void UpdateFuseType()
    {
        var value = InputManager.Instance.Modifier;

        // Each Update with a nonzero modifier moves one step. With three types at index 2, a
        // positive value gives 3, which clamps back to 2, so nothing changes and no sound plays.
        var fuseTypeValue = _currentFuseConnectionTypeIndex;
        if(value > 0)
        {
            fuseTypeValue++;
        }
        else if(value < 0)
        {
            fuseTypeValue--;
        }

        fuseTypeValue = Mathf.Clamp(fuseTypeValue, 0, _fuseConnectionTypes.Length - 1);

        // Visuals and the sound update only on an actual change.
        if(_currentFuseConnectionTypeIndex != fuseTypeValue)
        {
            _currentFuseConnectionTypeIndex = fuseTypeValue;

            // Show new fuse type 
            SetFuseConnection(_currentFuseConnectionTypeIndex);
            PlayFuseTypeSelectionSound();
        }
    }

    private void SetFuseConnection(int index)
    {
        _currentFuseConnectionType = _fuseConnectionTypes[index];

        // Shows the type name and burn rate, and tints the line and the tool tip with the type's
        // material, so the player sees which type the next connection will use.
        _fuseTypeText.text = $"{_currentFuseConnectionType.TypeName} ({_currentFuseConnectionType.BurnRateInMeterPerSecond} m/s)";
        _fuseToToolLineRenderer.material = _currentFuseConnectionType.Material;
        _toolTipRenderer.material = _currentFuseConnectionType.Material;
    }

    private void PlayFuseConnectionSound(Vector3 connectionPosition)
    {
        var psmEvent = new PlaySoundAtVector3MessengerEvent(_fuseConnectionStripSound, connectionPosition, false);
        Messenger.Broadcast("PlaySoundAtVector3", psmEvent);
    }

    private void PlayFuseTypeSelectionSound()
    {
        var psmEvent = new PlaySoundAtVector3MessengerEvent(_fuseTypeSelectedSound, transform.position, false);
        Messenger.Broadcast("PlaySoundAtVector3", psmEvent);
    }

    private void SetCurrentSourceFuseConnectionPoint(FuseConnectionPoint fuseConnectionPoint)
    {
        // The old source is unmarked before the new one is marked, so this tool keeps at most one
        // point flagged as active source.
        if(_currentSourceFuseConnectionPoint != null)
        {
            _currentSourceFuseConnectionPoint.SetAsActiveSource(false);
        }

        _currentSourceFuseConnectionPoint = fuseConnectionPoint;
        _currentSourceFuseConnectionPoint.SetAsActiveSource(true);

        CancelConnectFuseTooltip.Show();
    }

    private void LateUpdate()
    {
        if(_currentSourceFuseConnectionPoint != null)
        {
            // Set in LateUpdate so both ends use positions after this frame's Update calls have
            // run.
            _fuseToToolLineRenderer.SetPosition(0, _currentSourceFuseConnectionPoint.transform.position);
            _fuseToToolLineRenderer.SetPosition(1, _fuseConnectionPointAtTool.position);
        }
    }

    private void ClearSelection()
    {
        // The cancel tooltip needs hiding only when a source existed.
        if(_currentSourceFuseConnectionPoint != null)
        {
            _currentSourceFuseConnectionPoint.SetAsActiveSource(false);
            CancelConnectFuseTooltip.Hide();
        }

        _currentSourceFuseConnectionPoint = null;
        _fuseToToolLineRenderer.enabled = false;
    }

    private void ClearAllFuseConnections(FuseConnectionPoint currentSourceFuseConnectionPoint)
    {
        var fuseConnections = GetFuseConnections(currentSourceFuseConnectionPoint.Fuse);
        foreach (var fuseConnection in fuseConnections)
        {
            // The array is built before the loop and Unity's Destroy takes effect at the end of
            // the frame, so destroying here does not disturb the iteration.
            Destroy(fuseConnection.gameObject);
        }
    }

    private IEnumerable<FuseConnection> GetFuseConnections(Fuse fuse)
    {
        var existingFuseConnections = FireworksManager.Instance.transform.GetComponentsInChildren<FuseConnection>();

        // Lazy query over the children present at call time, matching connections where the fuse
        // is either end.
        return existingFuseConnections.Where(x => (x.FuseA == fuse) || (x.FuseB == fuse));
    }
}
