/*
 * Plays a short DOTween punch on the tool's local scale, squashing it along z, each time the
 * component is enabled.
 */
using DG.Tweening;
using UnityEngine;

public class BaseTool : MonoBehaviour
{
    private Vector3 _equipScaleEffectStrength = new Vector3(0.0f, 0.0f, -0.3f);
    private float _equipScaleEffectDuration = 0.1f;

    protected void PlayEquipAnimation()
    {
        // Completing any running tween first puts the scale back at rest, so quick re-equips don't
        // stack offsets.
        transform.DOKill(true);
        transform.DOPunchScale(_equipScaleEffectStrength, _equipScaleEffectDuration, 10, 1f);
    }

    private void OnEnable()
    {
        PlayEquipAnimation();
    }
}
