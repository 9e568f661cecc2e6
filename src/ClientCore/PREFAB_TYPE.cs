namespace ClientCore
{
    /// <summary>
    /// The pools of PrefabPoolManager, one Resources folder each.
    /// </summary>
    public enum PREFAB_TYPE
    {
        PIECE,
        EFFECT,
        TEXTURE
    }
}
