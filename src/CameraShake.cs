/*
 * Jitters a transform around the local position captured on enable for as long as shake stays
 * positive, then puts it back there.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	public Transform camTransform;

	public float shake = 0f;
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;

	Vector3 originalPos;

	void Awake()
	{
		if (camTransform == null)
		{
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}

	void OnEnable()
	{
		originalPos = camTransform.localPosition;
	}
	
	void Update()
	{
		if (shake > 0)
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			
			// shake drops by decreaseFactor per second, so shake 0.5 with decreaseFactor 1 lasts
			// about half a second.
			shake -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shake = 0f;
			camTransform.localPosition = originalPos;
		}
	}
}
