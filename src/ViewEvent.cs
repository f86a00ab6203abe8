/// <summary>
/// Event names for views, with a single value, PlayOrderParticle.
/// </summary>
public enum ViewEvent
{
    PlayOrderParticle
}
