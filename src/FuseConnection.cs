/*
 * Draws a line between two fuses' connection points and moves a spark along it from whichever end
 * ignites. SetupConnection must be called before use: it subscribes to both fuses' ignition
 * events, hides both sparks, takes the line material from the metadata and shows the line. An
 * ignition places that end's spark on its fuse and activates it. Update then moves active sparks
 * toward each other at the burn rate and keeps the line ends on the sparks or fuses. When the
 * sparks meet, both fuses are ignited instantly and the connection destroys itself, unsubscribing
 * in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class FuseConnection : MonoBehaviour
{
    [SerializeField]
    GameObject _fuseASparklingEffect;

    [SerializeField]
    GameObject _fuseBSparklingEffect;

    [Header("LineRenderer Settings")]
    LineRenderer _line;

    Fuse _fuseA;
    Fuse _fuseB;

    FuseConnectionMetadata _connectionData;

    void Awake()
    {
        _line = GetComponent<LineRenderer>();
        // The line stays hidden until SetupConnection supplies fuses and a material, so nothing is
        // drawn before then.
        _line.enabled = false;
        if (_line == null)
        {
            Debug.LogError("Missing LineRenderer", this);
        }

        if (_fuseASparklingEffect == null || _fuseBSparklingEffect == null)
        {
            Debug.LogError("Missing Sparkling effect", this);
        }
    }

    public void SetupConnection(Fuse fuseA, Fuse fuseB, FuseConnectionMetadata fuseType)
    {
        _fuseA = fuseA;
        _fuseB = fuseB;
        _fuseA.OnFuseIgnited += FuseAIgnited;
        _fuseB.OnFuseIgnited += FuseBIgnited;

        _fuseASparklingEffect.SetActive(false);
        _fuseBSparklingEffect.SetActive(false);

        SetupFuseType(fuseType);

        _line.enabled = true;
    }

    void SetupFuseType(FuseConnectionMetadata fuseType)
    {
        _connectionData = fuseType;
        _line.material = fuseType.Material;
    }

    void FuseAIgnited()
    {
        _fuseASparklingEffect.transform.position = _fuseA.ConnectionPoint.transform.position;
        _fuseASparklingEffect.SetActive(true);
    }

    void FuseBIgnited()
    {
        _fuseBSparklingEffect.transform.position = _fuseB.ConnectionPoint.transform.position;
        _fuseBSparklingEffect.SetActive(true);
    }

    void Update()
    {
        UpdateSparklingEffects();
        UpdateLinePositions();
    }

    void UpdateSparklingEffects()
    {
        // Before SetupConnection there is no burn rate and there are no fuses to follow, so
        // nothing moves.
        if (_connectionData == null)
        {
            return;
        }

        //Update sparkling positions
        if (_fuseASparklingEffect.activeSelf)
        {
            // Distance per frame: a burn rate of 0.5 m/s over a 0.02 s frame moves the spark 0.01
            // m. MoveTowards never overshoots its target.
            var velocity = _connectionData.BurnRateInMeterPerSecond * Time.deltaTime;
            // The target is the other spark. While that spark is inactive it sits on fuse B's
            // point, so a single ignition burns the whole length.
            _fuseASparklingEffect.transform.position = Vector3.MoveTowards(_fuseASparklingEffect.transform.position, 
                                                                           _fuseBSparklingEffect.transform.position, 
                                                                           velocity);
        }
        else
        {
            // An unlit spark is kept on its fuse's point so the lit spark heads for the correct
            // end.
            _fuseASparklingEffect.transform.position = _fuseA.ConnectionPoint.transform.position;
        }


        if (_fuseBSparklingEffect.activeSelf)
        {
            var velocity = _connectionData.BurnRateInMeterPerSecond * Time.deltaTime;
            _fuseBSparklingEffect.transform.position = Vector3.MoveTowards(_fuseBSparklingEffect.transform.position, 
                                                                           _fuseASparklingEffect.transform.position, 
                                                                           velocity);
        }
        else
        {
            _fuseBSparklingEffect.transform.position = _fuseB.ConnectionPoint.transform.position;
        }


        //Destroy if sparkling effect are close enough
        if (_fuseASparklingEffect.activeSelf || _fuseBSparklingEffect.activeSelf)
        {
            // Because MoveTowards stops exactly on its target, a lone spark reaching the far end
            // falls under this 0.002 m threshold.
            if (Vector3.Distance(_fuseASparklingEffect.transform.position, _fuseBSparklingEffect.transform.position) < 0.002f)
            {
                if (_fuseASparklingEffect.activeSelf || _fuseBSparklingEffect.activeSelf)
                {
                    if(_fuseA != null)
                    {
                        // Igniting both ends passes the fire on to the fuses before the connection
                        // removes itself.
                        _fuseA.IgniteInstant();
                    }

                    if(_fuseB != null)
                    {
                        _fuseB.IgniteInstant();
                    }

                    Destroy(gameObject);
                }
            }
        }
    }

    void UpdateLinePositions()
    {
        //Update line positions
        if (_fuseA != null)
        {
            // Index 0 is fuse A's end and index 1 is fuse B's. An active spark overrides its end
            // below, so the drawn line covers only the unburnt stretch.
            _line.SetPosition(0, _fuseA.ConnectionPoint.transform.position);
        }

        if (_fuseB != null)
        {
            _line.SetPosition(1, _fuseB.ConnectionPoint.transform.position);
        }

        if (_fuseASparklingEffect.activeSelf)
        {
            _line.SetPosition(0, _fuseASparklingEffect.transform.position);
        }

        if (_fuseBSparklingEffect.activeSelf)
        {
            _line.SetPosition(1, _fuseBSparklingEffect.transform.position);
        }
    }

    /// <summary>
    /// Removing the handlers keeps the fuses from calling into a destroyed connection.
    /// </summary>
    void OnDestroy()
    {
        if (_fuseA != null)
        {
            _fuseA.OnFuseIgnited -= FuseAIgnited;
        }

        if (_fuseB != null)
        {
            _fuseB.OnFuseIgnited -= FuseBIgnited;
        }

    }

    public Fuse FuseA
    {
        get
        {
            return _fuseA;
        }
    }

    public Fuse FuseB
    {
        get
        {
            return _fuseB;
        }
    }
}
