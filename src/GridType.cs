/// <summary>
/// Plant is zero, so an unset type field reads Plant.
/// </summary>
public enum GridType
{
    Plant,
    Animal,
    Building,
    Leaf,
    Seed,
    Decorate
}
