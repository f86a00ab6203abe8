/// <summary>
/// None is zero, so an unset ButtonState field reads None.
/// </summary>
public enum ButtonState
{
    None,
    ShowFeed,
    ShowSpeed,
    ShowNoSpeed
}
