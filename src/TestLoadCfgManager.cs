using LitJson;
using UnityEngine;

/// <summary>
/// Empty placeholder scene component.
/// </summary>
public class TestLoadCfgManager : MonoBehaviour
{

    void Start()
    {

        
    }

    

    // Update is called once per frame
    void Update()
    {

    }
}
