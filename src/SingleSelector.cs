/// <summary>
/// Callback signature that receives one ISelectable item.
/// </summary>
public delegate void CallbackSelect(com.xd.utils.singleselector.ISelectable item);
