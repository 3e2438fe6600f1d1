/*
 * Receives the outcome of a drag: completion with both source and target, or cancellation with the
 * source only.
 */
using UnityEngine;

public interface IDragResult {
	/* 拖动成功*/
	void onDragComplete(IDragSource dragSource, IDragTarget dragTarget);
	/*拖动取消*/
	void onDragCancel(IDragSource dragSource);
}
