//广告配置表的一行(Data/adLibrary),行号见ADInsert,ADVideo
public class ADLibraryInfo
{
    /// <summary>
    /// Deserialized from JSON into InfoMgr.adLibrary.
    /// </summary>
    public int number;
}
