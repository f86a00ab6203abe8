/// <summary>
/// One method taking a target level and a progress value to show.
/// </summary>
public interface IUIPlayerXP
{
    void UpdateUIPlayerXP(int toLevel, float toProgress);
}
