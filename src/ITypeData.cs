/// <summary>
/// Marker for the setup data of a battle mode; each IBattleType casts it to its own type.
/// </summary>
public interface ITypeData {
}
