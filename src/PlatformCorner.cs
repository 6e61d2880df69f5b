/// <summary>
/// A corner of a platform's box, in the platform's own frame (before its rotation).
/// </summary>
public enum PlatformCorner
{
    UpperLeft,
    UpperRight,
    LowerLeft,
    LowerRight
}
