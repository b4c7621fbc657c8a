/// <summary>
/// An enum with no members; its only value without a cast is zero.
/// </summary>
public enum CreatureType
{
}
