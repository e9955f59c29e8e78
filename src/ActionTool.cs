/*
 * Turns "what the player is looking at" into highlighting and a broadcast message while this tool
 * is equipped. LookingAtGameObject reports each change of the looked-at object. The handler keeps
 * that object's IHaveObjectInfo, or null, and broadcasts it as a PlayerLookAtObject message. Every
 * frame the cached info drives ObjectHighlighter, so the outline follows the current target.
 * Disable and Enable hide or show the tool and announce null or the cached info, so listeners
 * learn when reporting stops or resumes.
 */
using UnityEngine;

[RequireComponent(typeof(LookingAtGameObject))]
[RequireComponent(typeof(ObjectHighlighter))]
public class ActionTool : BaseTool
{
    private LookingAtGameObject _lookingAtGameObject;
    private ObjectHighlighter _objectHighlighter;

    private IHaveObjectInfo _currentLookingAtObjectInfo;

    private void Awake()
    {
        _lookingAtGameObject = GetComponent<LookingAtGameObject>();
        if (_lookingAtGameObject == null)
        {
            Debug.LogError($"ActionTool: Missing '{typeof(LookingAtGameObject)}'!");
            enabled = false;
        }

        _objectHighlighter = GetComponent<ObjectHighlighter>();
        if (_objectHighlighter == null)
        {
            Debug.LogError($"ActionTool: Missing '{typeof(ObjectHighlighter)}'!");
            enabled = false;
        }
    }

    private void Start()
    {
        // The handler runs on every report, including the null reports that LookingAtGameObject
        // sends on each frame its ray hits nothing.
        _lookingAtGameObject.OnLookingAtGameObjectChanged.AddListener(LookingAtGameObject => OnLookingAtGameObjectChanged(LookingAtGameObject));
    }

    private void OnLookingAtGameObjectChanged(GameObject lookingAtObject)
    {
        if (lookingAtObject != null)
        {
            // Objects without an IHaveObjectInfo component give null here, so they are neither
            // highlighted nor described.
            _currentLookingAtObjectInfo = lookingAtObject.GetComponent<IHaveObjectInfo>();
        }
        else
        {
            _currentLookingAtObjectInfo = null;
        }

        NotifyLookAtItem(_currentLookingAtObjectInfo);
    }

    private void UpdateHighlight()
    {
        // Checking GameObject too covers an info whose object now reads as null, such as a
        // destroyed one; the cached reference is then dropped.
        if (_currentLookingAtObjectInfo != null && _currentLookingAtObjectInfo.GameObject != null)
        {
            // This runs every frame, and ObjectHighlighter removes and reapplies the outlines on
            // each call.
            _objectHighlighter.StartHighlight(_currentLookingAtObjectInfo.GameObject);
        }
        else
        {
            _objectHighlighter.StopHighlight();
            _currentLookingAtObjectInfo = null;
        }
    }

    private void Update()
    {
        UpdateHighlight();
    }

    private void NotifyLookAtItem(IHaveObjectInfo objectInfo)
    {
        Messenger.Broadcast("PlayerLookAtObject", new MessengerEventObjectInfo(objectInfo));
    }

    public void Disable()
    {
        _objectHighlighter.StopHighlight();
        _objectHighlighter.enabled = false;

        NotifyLookAtItem(null);
        gameObject.SetActive(false);
    }

    public void Enable()
    {
        gameObject.SetActive(true);

        NotifyLookAtItem(_currentLookingAtObjectInfo);
    }
}
