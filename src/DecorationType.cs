/// <summary>
/// The kinds of decoration that squash on a platform.
/// </summary>
public enum DecorationType
{
    Bush,
    Grass1,
    Grass2
}
