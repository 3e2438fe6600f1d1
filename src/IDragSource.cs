/// <summary>
/// Marker for what can be dragged; the drag handlers cast it to the item they expect.
/// </summary>
public interface IDragSource {
}
