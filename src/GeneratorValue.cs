using UnityEngine;

/// <summary>
/// Only holds two rates, both 80 by default, for other scripts to read.
/// </summary>
public class GeneratorValue : MonoBehaviour
{
    public float positionRate = 80.0f;
    public float colorRate = 80.0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
