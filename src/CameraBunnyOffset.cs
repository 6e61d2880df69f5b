/// <summary>
/// Which offset from the bunny the camera pans to; None pans onto the bunny itself.
/// </summary>
public enum CameraBunnyOffset
{
    None,
    Uphill,
    Downhill,
    Waterfall
}
