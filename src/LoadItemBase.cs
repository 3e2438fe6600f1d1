/*
 * Base item that carries a path and has an empty virtual load for subclasses to override.
 */
using System.Security.Cryptography;


public class LoadItemBase : LoadItemInterface
{
	public string path = string.Empty;
	public LoadItemBase ()
	{
	}
	
	public virtual void load (LoadItemLoadedHandle handle)
	{
	}

}
