/// <summary>
/// Recipe states; Idle is the zero value, so an unset field reads Idle.
/// </summary>
public enum RecipeStatus
{
    Idle,
    Active,
    InActive,
    Disable
}
