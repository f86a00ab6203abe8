/// <summary>
/// None is zero, the value of an unset status field.
/// </summary>
public enum GridStatus
{
    None,
    isBuilding,
    Growing,
    CanCollect,
    Full
}
