/*
 * Grid object with no build or production step: it starts idle when created and can always be
 * merged.
 */
using System;

[Serializable]
public class LeafGridData : BaseGridData
{
    public LeafGridData(int IdNum, int level, IntVector2 gridPosition, DateTime startTime) 
        : base(IdNum, level, gridPosition, startTime)
    {
    }

    protected override void DoLevelUp()
    {
        base.DoLevelUp();
    }

    public override void OnCreate()
    {
        base.OnCreate();
        this.status = GridStatus.None;
    }

    public override bool CanDoMerge()
    {
        return true;
    }
}
