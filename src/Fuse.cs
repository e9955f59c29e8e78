using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Ignition adds up until it reaches the threshold; the fuse then lights, burns for its time and is
/// spent. A lit or spent fuse ignores any further ignition.
/// </summary>
public class Fuse : MonoBehaviour
{
    [Header("Fuse Settings")]
    [SerializeField] private float _ignitionThreshold = 50f;
    [SerializeField, Tooltip("Seconds the fuse burns before it is spent.")] private float _fuseTime = 2f;

    [Header("References")]
    [SerializeField] private Transform _ignitePositionTransform;
    [SerializeField] private FuseConnectionPoint _connectionPoint;

    private float _currentIgnitionAmount;

    public event Action OnFuseIgnited;
    public event Action OnFuseCompleted;

    /// <summary>
    /// True only while burning; a spent fuse is IsUsed instead.
    /// </summary>
    public bool IsIgnited { get; private set; }
    public bool IsUsed { get; private set; }

    public Transform IgnitePositionTransform => _ignitePositionTransform;
    public FuseConnectionPoint ConnectionPoint => _connectionPoint;

    private void Awake()
    {
        if (_ignitePositionTransform == null)
        {
            Debug.LogError("Missing ignite position on Fuse", this);
        }

        if (_connectionPoint == null)
        {
            Debug.LogError("Missing FuseConnectionPoint on Fuse", this);
        }
    }

    public void Ignite(float ignitionForce)
    {
        if (IsIgnited || IsUsed)
        {
            return;
        }

        _currentIgnitionAmount += ignitionForce;
        if (_currentIgnitionAmount >= _ignitionThreshold)
        {
            Light();
        }
    }

    public void IgniteInstant()
    {
        if (IsIgnited || IsUsed)
        {
            return;
        }

        Light();
    }

    private void Light()
    {
        IsIgnited = true;
        OnFuseIgnited?.Invoke();
        StartCoroutine(Burn());
    }

    private IEnumerator Burn()
    {
        yield return new WaitForSeconds(_fuseTime);

        IsIgnited = false;
        IsUsed = true;
        OnFuseCompleted?.Invoke();
    }
}
