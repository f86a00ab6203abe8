/// <summary>
/// Nine anchor positions on a 3×3 grid, listed row by row from the bottom left.
/// </summary>
public enum Position2D
{
    DownLeft,
    DownMiddle,
    DownRight,
    MiddleLeft,
    Middle,
    MiddleRight,
    UpLeft,
    UpMiddle,
    UpRight
}
