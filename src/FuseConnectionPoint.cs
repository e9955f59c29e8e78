using UnityEngine;

/// <summary>
/// The end of a fuse that links attach to; its fuse is found on this object or a parent.
/// </summary>
public class FuseConnectionPoint : MonoBehaviour
{
    [SerializeField, Tooltip("Shown while this point is the chosen source of the fuse connector tool.")]
    private GameObject _activeSourceIndicator;

    public Fuse Fuse { get; private set; }

    private void Awake()
    {
        Fuse = GetComponentInParent<Fuse>();
        if (Fuse == null)
        {
            Debug.LogError("FuseConnectionPoint has no Fuse on itself or a parent", this);
        }

        if (_activeSourceIndicator == null)
        {
            Debug.LogError("Missing active source indicator on FuseConnectionPoint", this);
        }

        // Nothing is chosen as source at start.
        _activeSourceIndicator.SetActive(false);
    }

    public void SetAsActiveSource(bool isActiveSource)
    {
        _activeSourceIndicator.SetActive(isActiveSource);
    }
}
