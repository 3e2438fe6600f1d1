/// <summary>
/// Callback signature that takes one untyped parameters object and returns nothing.
/// </summary>
public delegate void ExtraCallback(object extraParams);
