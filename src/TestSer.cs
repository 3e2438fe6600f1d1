using UnityEngine;

/// <summary>
/// Empty placeholder scene component.
/// </summary>
public class TestSer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {

    }
}
