using UnityEngine;
using System.Collections;

public class TestGameGUI : MonoBehaviour {

    private int testNum = 0;
    private int frame = 0;

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Logging loop that is never started here; yielding 10 only waits one frame, not ten.
    /// </summary>
    private IEnumerator test()
    {
        while (true)
        {
            testNum++;

            LogManager.instance.Log("testNum:" + testNum);

            yield return 10;
        }
    }

    private string damge = "100";

    // Update is called once per frame
    void Update () {
	
	}

    void OnGUI()
    {

    }
}
