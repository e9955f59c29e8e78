/*
 * Draws an animated curved beam with a LineRenderer, running from a start point, bent toward a mid
 * point, and ending at an impact effect fixed to the hit object. StartBeam parents the effect at
 * the hit point on the target and switches the renderer on one frame later. UpdateBeam feeds in
 * new start and mid points, and LateUpdate rebuilds the arc from them and scrolls the texture.
 * StopBeam hides the line and returns the effect to its original parent.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Laserbeam : MonoBehaviour
{
    /// <summary>
    /// The property ID is cached once so the per-frame texture-offset call skips a string lookup.
    /// </summary>
    private readonly int MainTex = Shader.PropertyToID("_MainTex");

    [Header("Line Renderer Settings")]
    [Space(5f)]

    [SerializeField]
    private Vector2 _uvAnimationRate = new Vector2(1f, 0f);
    /// <summary>
    /// Accumulated texture offset; with the default rate of (1, 0) the texture slides one full
    /// width along u per second.
    /// </summary>
    private Vector2 _uvOffset = Vector2.zero;
    /// <summary>
    /// This sets the number of arc points; the point array is sized from it once in Start, and the
    /// last slot always holds the end point.
    /// </summary>
    [SerializeField]
    private int _arcResolution = 12;

    [Tooltip("Effect that is shown where the laser/beam hits the target")]
    [SerializeField]
    private GameObject _attachEffectPrefab;
    public Transform AttachedEffectTransform
    {
        get { return _attachEffect.transform; }
    }

    private Vector3[] _inputPoints;
    private LineRenderer _lineRenderer;
    /// <summary>
    /// Created on first need and parented to the hit object while a beam is active.
    /// </summary>
    private Transform _attachEffect;
    private Transform _attachEffectOriginalParent;
    private Vector3 _startPoint, _midPoint;

    private void Start()
    {
        _lineRenderer = GetComponent<LineRenderer>();
        if (_lineRenderer == null)
        {
            Debug.LogError("Laserbeam is missing a LineRenderer components!", this);
            return;
        }

        _inputPoints = new Vector3[_arcResolution];
        _lineRenderer.enabled = false;
        EnsureAttachEffectExists();
        _attachEffect.gameObject.SetActive(false);

        _startPoint = transform.position;
    }

    private void EnsureAttachEffectExists()
    {
        if (_attachEffect == null)
        {
            // The effect starts as a child of the beam; that parent is recorded so
            // StopLineRenderer can return it.
            _attachEffect = Instantiate(_attachEffectPrefab, Vector3.zero, Quaternion.identity, transform).transform;
            _attachEffectOriginalParent = _attachEffect.parent;
        }
    }

    public void StartBeam(GameObject targetGameObject, RaycastHit hitInfo)
    {
        if (targetGameObject != null)
        {
            EnsureAttachEffectExists();
            StartLineRenderer(targetGameObject, hitInfo);
        }
    }

    public void UpdateBeam(Vector3 startPosition, Vector3 midPostition)
    {
        _startPoint = startPosition;
        _midPoint = midPostition;
    }

    public void StopBeam()
    {
        StopLineRenderer();
    }

    private void LateUpdate()
    {
        // Only update point when there is a line renderer
        if (!_lineRenderer.enabled)
        {
            return;
        }

        // If the target object was destroyed, the effect that was parented to it is gone as well,
        // so the beam is shut down.
        if (_attachEffect == null)
        {
            StopLineRenderer();
            return;
        }

        UpdateArcPoints(_startPoint, _midPoint, _attachEffect.transform.position);
        _uvOffset -= _uvAnimationRate * Time.deltaTime;
        _lineRenderer.material.SetTextureOffset(MainTex, _uvOffset);
        _lineRenderer.SetPositions(_inputPoints);
    }

    private void StartLineRenderer(GameObject targetGameObject, RaycastHit hitInfo)
    {
        _lineRenderer.positionCount = _arcResolution;

        _attachEffect.transform.SetParent(targetGameObject.transform);
        // The world hit point is converted into the target's local space. Because the effect is
        // now a child of the target, it stays on the surface when the target moves.
        _attachEffect.transform.localPosition = targetGameObject.transform.InverseTransformPoint(hitInfo.point);
        // Turns the effect so that its up axis points along the surface normal.
        _attachEffect.transform.rotation = Quaternion.FromToRotation(Vector3.up, hitInfo.normal);
        _attachEffect.gameObject.SetActive(true);

        // Delay updating the points since the hitpoint etc. is known
        StartCoroutine(DelayFrame());
    }

    private IEnumerator DelayFrame()
    {
        // After one frame the arc is built before the renderer is switched on, so the first frame
        // that is drawn already has valid points.
        yield return null;

        UpdateArcPoints(_startPoint, _midPoint, _attachEffect.transform.position);
        _lineRenderer.enabled = true;
    }

    private void StopLineRenderer()
    {
        _lineRenderer.enabled = false;
        // All points are collapsed to the origin and then the count is set to 0, so no leftover
        // segment can be drawn.
        UpdateArcPoints(Vector3.zero, Vector3.zero, Vector3.zero);
        _lineRenderer.SetPositions(_inputPoints);

        if (_attachEffect != null && _attachEffectOriginalParent != null)
        {
            _attachEffect.transform.SetParent(_attachEffectOriginalParent);
            _attachEffect.transform.localPosition = Vector3.zero;
            _attachEffect.gameObject.SetActive(false);
        }
        
        _lineRenderer.positionCount = 0;
    }

    /// <summary>
    /// Builds a quadratic Bezier curve by nested lerps. For i = 6 of 12, t = 0.5, so the point is
    /// 0.25a + 0.5b + 0.25c. Because t stops at 10/12, the final point is set to c explicitly.
    /// </summary>
    private void UpdateArcPoints(Vector3 a, Vector3 b, Vector3 c)
    {
        // b is by default in the middle of a and c
        // The default lerp value of 0.6f is a compromise between not being to noticeable and still looking like an arc,
        // specific implementations should change this value to fit the look for their game
        b = Vector3.Lerp(a, b, 0.6f);

        for (int i = 0; i < _arcResolution - 1; i++)
        {
            float t = i / (float)_arcResolution;
            _inputPoints[i] = Vector3.Lerp(Vector3.Lerp(a, b, t), Vector3.Lerp(b, c, t), t);
        }

        _inputPoints[_arcResolution - 1] = c;
    }
}
