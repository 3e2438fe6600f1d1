/*
 * Declares a loadable item whose load method receives a handler that takes no arguments.
 */
using UnityEngine;

public delegate void LoadItemLoadedHandle();

public interface LoadItemInterface {
	void load(LoadItemLoadedHandle handle);
}
