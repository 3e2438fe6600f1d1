/*
 * Adds a DragManager component to this GameObject when the scene starts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拖拽总管理器
/// </summary>
public class TestDragMain : MonoBehaviour {
	
	void Start () {
		var dragMag =gameObject.AddComponent<DragManager>();
	}

	
}
