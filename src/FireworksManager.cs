using UnityEngine;

/// <summary>
/// Scene singleton whose children are every spawned firework and fuse connection.
/// </summary>
public class FireworksManager : MonoBehaviour
{
    public static FireworksManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Debug.LogError("There is more than one FireworksManager - only the first one is used", this);
            return;
        }

        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
