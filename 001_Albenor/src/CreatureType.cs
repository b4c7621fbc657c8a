public enum CreatureType
{
}
