/// <summary>
/// A screen of the UI that UIManager can show and hide. Hide with immediately set deactivates the
/// screen at once; otherwise the screen plays its Hide animation, whose end disables it.
/// </summary>
public interface IUIController
{
    void Show();
    void Hide(bool immediately = false);
    void EnableInput();
    void DisableInput();
    void Disable();
}
