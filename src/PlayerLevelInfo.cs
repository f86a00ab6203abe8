//玩家等级信息(Data/playerLevelInfo)
public class PlayerLevelInfo
{
    public int playerLevel;
    public int xpForNextLevel;
    public int coinReward;
    public int gemReward;

    /// <summary>
    /// Puts all four fields on one line, for example "level:3, xpForNextLevel:120, coinReward:50,
    /// gemReward:1".
    /// </summary>
    public override string ToString()
    {
        return string.Format("level:{0}, xpForNextLevel:{1}, coinReward:{2}, gemReward:{3}", playerLevel, xpForNextLevel, coinReward, gemReward);
    }
}
