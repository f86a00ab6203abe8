/// <summary>
/// Each value equals a GameItemSourceId constant, so casting gives that source id.
/// </summary>
public enum CauseType
{
    speedUpSeeds = GameItemSourceId.USE_GEM_4_DOUBLE_SEEDS,
    speedUpHarvest = GameItemSourceId.USE_GEM_4_DOUBLE_HARVEST
}
