/*
 * Contract for a drop target that supplies its data and RectTransform and shows or hides an
 * in-range effect.
 */
using UnityEngine;

public interface IDragTarget{
	/*拖动的目标接收到数据的时候返回 数据*/
	object getData();
	RectTransform getRectTransform();
	void showInRangeEffect();
	void hideInRangeEffect();
}
