using UnityEngine;

public class Test2DAnimation : MonoBehaviour {

	public GameObject AniPrefab;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.A))
		{
			createAni();
		}
		
	}

	private void createAni()
	{
		GameObject childTx = Instantiate(AniPrefab);
		childTx.transform.SetParent(transform);
		// Each press places the copy at a random world position with every axis between 1 and 4.
		childTx.transform.position = new Vector3(Random.RandomRange(1.0f,4.0f), Random.RandomRange(1.0f,4.0f), Random.RandomRange(1.0f,4.0f));
	}
}
