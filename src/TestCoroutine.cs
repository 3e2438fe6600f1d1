/*
 * Coroutine test: two untracked loops log 1 and 2 every half second for the component's lifetime.
 * Key A restarts a third, tracked loop and key B stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestCoroutine : MonoBehaviour {


	private Coroutine logicCoroutine;
	void Start () {
		StartCoroutine(playLogic("1"));
		StartCoroutine(playLogic("2"));
	}

	IEnumerator playLogic(string msg)
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			LogManager.instance.Log(msg);
		}
		
	}
	void Update () {
		if (Input.GetKeyDown(KeyCode.A))
		{
			if (logicCoroutine != null)
			{
				StopCoroutine(logicCoroutine);
				logicCoroutine = null;
			}
			// Only this handle is kept, so the key handling cannot stop the loops started in
			// Start.
			logicCoroutine = StartCoroutine(playLogic("playLogic"));
		}
		else if (Input.GetKeyDown(KeyCode.B))
		{
			if (logicCoroutine != null)
			{
				StopCoroutine(logicCoroutine);
				logicCoroutine = null;
			}
		}
	}
}
