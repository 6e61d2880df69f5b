/// <summary>
/// The kinds of objects PoolManager keeps a pool and a prefab for.
/// </summary>
public enum PoolableObjectId
{
    Platform,
    Bush,
    Grass1,
    Grass2,
    SmallDirtPatch,
    BigDirtPatch,
    SmallCarrot
}
