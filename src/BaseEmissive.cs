/*
 * Each frame sets the first mesh material's emissive colour to a blend that moves from startcolor
 * to endColor and back, one second each way.
 */
using UnityEngine;

public class BaseEmissive : MonoBehaviour
{
    public Color startcolor;
    public Color endColor;

    Material _material;

    private void Awake()
    {
        _material = GetComponent<MeshRenderer>().materials[0];
    }

    private void Update()
    {
        // Blink 
        _material.SetColor("_EmissiveColor", Color.Lerp(startcolor, endColor, Mathf.PingPong(Time.time, 1)));
    }
}
