/*
 * Sets this object's TextMeshPro label to the application version with a leading v, so version 1.2
 * shows as v1.2.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VersionLabel : MonoBehaviour
{
    void Start()
    {
        var textMesh = GetComponent<TextMeshProUGUI>();
        
        if (textMesh == null)
        {
            Debug.LogError("Cannot fint TextMesh", this);
        }

        textMesh.text = "v" + Application.version;
    }
}
