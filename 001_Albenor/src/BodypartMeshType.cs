public enum BodypartMeshType
{
    Normal
}
