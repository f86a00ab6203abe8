public enum ViewEvent
{
    PlayOrderParticle
}
