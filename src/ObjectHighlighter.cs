/*
 * Outlines one object at a time by enabling cakeslice Outline components on its renderers and
 * registering them with a camera's OutlineEffect. StartHighlight always clears the previous object
 * first, so at most one object is tracked. StopHighlight disables and unregisters those outlines
 * again.
 */
using cakeslice;
using UnityEngine;

public class ObjectHighlighter : MonoBehaviour
{
    /// <summary>
    /// Index passed unchanged to each Outline's color field; the inspector limits it to 0–2.
    /// </summary>
    [SerializeField]
    [Range(0, 2)]
    private int _outlineEffectColour = 1;
    [SerializeField]
    [Tooltip("These are set on cameras, so you want to look for a camera with a OutlineEffect on it")]
    private OutlineEffect _outlineEffect;

    /// <summary>
    /// The object whose outlines are currently on; null means nothing is highlighted.
    /// </summary>
    private GameObject _objectToHightlight;

    private void Awake()
    {
        if (_outlineEffect == null)
        {
            Debug.LogError("OutlineEffect is missing", this);
        }
    }

    public void StartHighlight(GameObject objectToHighlight)
    {
        StopHighlightRender();

        if (objectToHighlight != null)
        {
            StartHighlightRender(objectToHighlight);
        }
    }

    public void StopHighlight()
    {
        StopHighlightRender();
    }

    private void StartHighlightRender(GameObject objectToHighlight)
    {
        _objectToHightlight = objectToHighlight;

        // Renderers on child objects are included, so whole hierarchies get outlined.
        var renderers = _objectToHightlight.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            // Dont make particles light up
            if (renderer is ParticleSystemRenderer)
            {
                continue;
            }

            // An existing Outline is reused, otherwise one is added; added components stay on the
            // object after highlighting ends and are only disabled.
            var outline = renderer.GetComponent<Outline>();
            if (outline == null)
            {
                outline = renderer.gameObject.AddComponent<Outline>();
            }

            outline.color = _outlineEffectColour;
            outline.enabled = true;
            _outlineEffect.AddOutline(outline);
        }
    }

    private void StopHighlightRender()
    {
        if (_objectToHightlight == null)
        {
            return;
        }

        // Outlines are looked up again on every child renderer, so any Outline found is turned
        // off, including ones this class didn't enable.
        var renderers = _objectToHightlight.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            var outline = renderer.GetComponent<Outline>();
            if (outline != null)
            {
                outline.enabled = false;
                _outlineEffect.RemoveOutline(outline);
            }
        }

        _objectToHightlight = null;
    }
}
