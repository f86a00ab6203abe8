/// <summary>
/// A single value, Normal, which is also the default zero.
/// </summary>
public enum GameMode
{
    Normal
}
