using UnityEngine;

/// <summary>
/// Feeds this object's position to the dissolve material each frame.
/// </summary>
public class MeshDisolveEffect : MonoBehaviour
{

    #region Properties
    public Material disolveMaterial;

    private int _paramID;
    #endregion


    // Start is called before the first frame update
    void Start()
    {
        // The property ID is looked up once rather than by name every frame.
        _paramID = Shader.PropertyToID("_CameraPosition");
    }

    // Update is called once per frame
    void Update()
    {
        disolveMaterial.SetVector(_paramID, transform.position);
    }
}
