/*
 * Measures the size a UI element's content needs right now. It forces an immediate layout rebuild
 * and then asks the layout system for each axis, using the attached ContentSizeFitter's fit mode
 * to choose between the minimum and the preferred size.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ContentSizeFitter))]
public class ContentImmediate : MonoBehaviour
{
    RectTransform m_RectTransform;
    ContentSizeFitter m_ContentSizeFitter;

    RectTransform rectTransform
    {
        get
        {
            if (m_RectTransform == null)
                m_RectTransform = GetComponent<RectTransform>();
            return m_RectTransform;
        }
    }

    private ContentSizeFitter contentSizeFitter
    {
        get
        {
            if (m_ContentSizeFitter == null)
                m_ContentSizeFitter = GetComponent<ContentSizeFitter>();
            return m_ContentSizeFitter;
        }
    }

    public Vector2 GetPreferredSize()
    {
        // Rebuilding first makes the layout values current within the same frame, instead of after
        // the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        return new Vector2(HandleSelfFittingAlongAxis(0), HandleSelfFittingAlongAxis(1));
    }

    /// <summary>
    /// Calculate and apply the specified axis to fit the size of its conmtents.
    /// </summary>
    /// <param name="axis">Axis.</param>
    private float HandleSelfFittingAlongAxis(int axis)
    {
        // Axis 0 is horizontal and 1 is vertical; MinSize returns the minimum size, and every
        // other mode, Unconstrained included, returns the preferred size.
        ContentSizeFitter.FitMode fitting = (axis == 0 ? contentSizeFitter.horizontalFit : contentSizeFitter.verticalFit);
        if (fitting == ContentSizeFitter.FitMode.MinSize)
        {
            return LayoutUtility.GetMinSize(rectTransform, axis);
        }
        else
        {
            return LayoutUtility.GetPreferredSize(rectTransform, axis);
        }
    }
}
