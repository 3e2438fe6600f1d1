using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a sprite sequence on ImageSource, one frame every frameTime seconds, scaled by
/// scaleValue, and reports to onPlayComplete after the last frame.
/// </summary>
public class FramePlayer : MonoBehaviour {

	public delegate void PlayCompleteHandler(FramePlayer player, FramePlayer effectPrefab);

	public Image ImageSource;

	public Sprite[] frames = new Sprite[0];

	public float frameTime = 0.05f;

	public float scaleValue = 1;

	/// <summary>The prefab this instance was made from, so it goes back to its own pool.</summary>
	public FramePlayer EffectPrefab;

	public PlayCompleteHandler onPlayComplete;

	private int curFrame;

	private float frameElapsed;

	void Start () {
		playFromFrame(0);
	}

	public void playFromFrame(int frame) {
		curFrame = frame;
		frameElapsed = 0;
		showFrame();
	}

	void Update () {
		frameElapsed += Time.deltaTime;
		if (frameElapsed < frameTime)
		{
			return;
		}
		frameElapsed -= frameTime;
		curFrame++;
		if (curFrame >= frames.Length)
		{
			if (null != onPlayComplete)
			{
				onPlayComplete(this, EffectPrefab);
			}
			return;
		}
		showFrame();
	}

	private void showFrame() {
		ImageSource.rectTransform.localScale = Vector3.one * scaleValue;
		if (curFrame < frames.Length)
		{
			ImageSource.sprite = frames[curFrame];
		}
	}
}
