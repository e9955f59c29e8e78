/*
 * Spawns copies of a chosen entity prefab at a placeholder the player carries. Show must run
 * first: it creates the placeholder in front of the tool, moves it to a collision-ignoring layer,
 * swaps its materials for the effect material, hands it to the LaserPointer and activates the
 * tool. Update then spawns on input, a dynamic copy on the primary action or a kinematic one on
 * the secondary. OnDisable drops and destroys the placeholder.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using FireworksGame.Input;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class SpawnTool : BaseTool
{
    [Header("General")]
    [SerializeField] private Camera _camera;
    [SerializeField] private Material _spawnPlaceholderEffectMaterial;
    [SerializeField, System.Obsolete("Not used for new SpawnTool Model")] private GameObject _toolTip;
    
    [Header("Sounds")]
    [SerializeField, SoundGroup] private string _defaultSpawnSound;
    [SerializeField, SoundGroup] private string _freezeSpawnSound;

    Vector3 _spawnScaleEffectStrength = new Vector3(0.1f, 0.1f, 1f);
    float _spawnScaleEffectDuration = 0.2f;

    [Header("Tooltips")]
    public TooltipMetadata SpawnNormalToolTip;
    public TooltipMetadata SpawnFrozenToolTip;

    /// <summary>
    /// Set in Awake; NameToLayer gives -1 when the layer doesn't exist.
    /// </summary>
    private int _ignoreCollisionLayer = 0;
    private BaseEntityMetadata _itemToSpawn;
    private GameObject _itemToSpawnPlaceholder;
    private LaserPointer _laserPointer;
    
    private void Awake()
    {
        if (_camera == null)
        {
            Debug.LogError("PhysicsTool missing Camera", this);
            return;
        }
        
        if (_spawnPlaceholderEffectMaterial == null)
        {
            Debug.LogError("Missing _spawnPlaceholderEffectMaterial", this);
            return;
        }
        
        if (_toolTip == null)
        {
            Debug.LogError("Missing _toolTip", this);
        }
        
        _laserPointer = GetComponent<LaserPointer>();
        if (_laserPointer == null)
        {
            Debug.LogError("Missing 'LaserPointer'", this);
            return;
        }
        
        _ignoreCollisionLayer = LayerMask.NameToLayer("ObjectSpawnCollisionIgnore");
        if (_ignoreCollisionLayer == -1)
        {
            Debug.LogError("ObjectSpawnCollisionIgnore layer missing", this);
        }
    }

    public void Show(BaseEntityMetadata item)
    {
        _itemToSpawn = item;
        // Placed two units ahead of the tool, facing the way the camera does.
        _itemToSpawnPlaceholder = GameObject.Instantiate(_itemToSpawn.PrefabGameObject, transform.position + transform.forward * 2, _camera.transform.rotation);
        _itemToSpawnPlaceholder.name += " - SpawnPlaceholder";
        _itemToSpawnPlaceholder.transform.localScale *= 1.02f;//ensures effect is visible
        
        SetupCollisionLayerOnTransformRecursively(_itemToSpawnPlaceholder.transform);
        SetupSpawnMaterialOnItemPlaceholder();
        
        _laserPointer.Grab(_itemToSpawnPlaceholder);
        gameObject.SetActive(true);
        
        Messenger.Broadcast("ToggleInventory");
        
        //Tooltips
        SpawnNormalToolTip.Show();
        SpawnFrozenToolTip.Show();
    }

    private void SetupCollisionLayerOnTransformRecursively(Transform targetTransform)
    {
        // Every descendant ends up on the ignore layer: nodes with children recurse, and leaves
        // are set directly.
        targetTransform.gameObject.layer = _ignoreCollisionLayer;
        foreach (Transform child in targetTransform.transform)
        {
            if (child.childCount > 0)
            {
                SetupCollisionLayerOnTransformRecursively(child);
            }
            else
            {
                child.gameObject.layer = _ignoreCollisionLayer;   
            }
        }
    }

    private void SetupSpawnMaterialOnItemPlaceholder()
    {
        // Every renderer under the placeholder, at any depth, gets the effect material.
        var  renderers = _itemToSpawnPlaceholder.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            renderer.material = _spawnPlaceholderEffectMaterial;
        }
    }

    private void Update()
    {
        if (InputManager.Instance.PrimaryActionTriggered)
        {
            // A dynamic copy at the placeholder's pose, parented under FireworksManager, that
            // inherits the placeholder's velocity; both the prefab and the placeholder need a
            // Rigidbody.
            var newItem = GameObject.Instantiate(_itemToSpawn.PrefabGameObject, _itemToSpawnPlaceholder.transform.position, _itemToSpawnPlaceholder.transform.rotation, FireworksManager.Instance.transform);

            
            var rb = newItem.GetComponent<Rigidbody>();
            rb.velocity = _itemToSpawnPlaceholder.GetComponent<Rigidbody>().velocity;
            rb.isKinematic = false;

            DoScaleEffect(newItem.transform);
            DoScaleEffect(_itemToSpawnPlaceholder.transform);

            Messenger.Broadcast("PlaySoundAtVector3", new PlaySoundAtVector3MessengerEvent(_defaultSpawnSound, _itemToSpawnPlaceholder.transform.position));
            SpinSpawnToolTip();
        }

        // The same copy, but kinematic, so it stays where it was placed.
        if (InputManager.Instance.SecondaryActionTriggered)
        {
            var newItem = GameObject.Instantiate(_itemToSpawn.PrefabGameObject, _itemToSpawnPlaceholder.transform.position, _itemToSpawnPlaceholder.transform.rotation, FireworksManager.Instance.transform);
            var rb = newItem.GetComponent<Rigidbody>();
            rb.isKinematic = true;

            DoScaleEffect(newItem.transform);
            DoScaleEffect(_itemToSpawnPlaceholder.transform);
            
            Messenger.Broadcast("PlaySoundAtVector3", new PlaySoundAtVector3MessengerEvent(_freezeSpawnSound, _itemToSpawnPlaceholder.transform.position));
        }
    }

    private void SpinSpawnToolTip()
    {
        // Adds 560 degrees (7 × 80) around local Z over half a second.
        _toolTip.transform.DOLocalRotate(new Vector3(0, 0, 7 * 80), 0.5f, RotateMode.LocalAxisAdd);
    }

    private void DoScaleEffect(Transform transform)
    {
        // Running tweens are completed first, so repeated spawns don't stack shakes on a
        // half-shaken scale.
        transform.DOKill(true);
        transform.DOShakeScale(_spawnScaleEffectDuration, _spawnScaleEffectStrength, 10, 90, true);
    }

    private void OnEnable()
    {
        PlayEquipAnimation();
    }

    private void OnDisable()
    {
        if (_itemToSpawnPlaceholder != null)
        {
            // The pointer lets go before the placeholder is destroyed; clearing both fields means
            // the next Show starts fresh.
            _laserPointer.Drop();
            Destroy(_itemToSpawnPlaceholder);
            _itemToSpawn = null;
            _itemToSpawnPlaceholder = null;
        }
        
        SpawnNormalToolTip.Hide();
        SpawnFrozenToolTip.Hide();   
    }
}
