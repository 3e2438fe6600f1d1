using UnityEngine;

/// <summary>
/// 闪烁的指示效果
/// </summary>
public class ShiningEffect : MonoBehaviour
{
    private Transform trans; //effect owner's transform
    public float min = 0.5f; //effect min size
    public float max = 1.0f; //effect max size
    public float factor = 1.03f; //the rate from induced to resending

    void Start()
    {
        trans = this.gameObject.transform;
        // 0.1 is below min, so the first frames snap the scale to min and flip factor twice.
        // Growth starts on the third frame.
        trans.localScale = new Vector3(0.1f, 0.1f, 1f);
    }

    void Update()
    {
        // Per-frame scaling depends on frame rate. At 1.03, going from 0.5 to 1.0 takes about 24
        // frames. A factor of 1 never pulses, and only x is checked.
        trans.localScale = trans.localScale * factor;
        if (trans.localScale.x > max)
        {
            trans.localScale = new Vector3(max, max, max);
            factor = 1f / factor;
        }
        else if (trans.localScale.x < min)
        {
            trans.localScale = new Vector3(min, min, min);
            factor = 1f / factor;
        }
    }
}
