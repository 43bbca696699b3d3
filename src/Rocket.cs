using UnityEngine;

/// <summary>
/// Holds the hull geometry that places the player and decks, and the fuel level.
/// </summary>
public class Rocket : MonoBehaviour
{

    public float actFuel;
    public float layerHeight = 10;
    public int layerCount = 3;
    public float radius = 10;
    public float firstLayerHeight = 1;
    public float maxFuel = 100;

    // Start is called before the first frame update
    void Start()
    {
        // The tank starts full.
        actFuel = maxFuel;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
