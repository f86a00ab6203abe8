/*
 * Shared string keys and identifiers that the rest of the game references by name: recorder names,
 * item and product ids, game-parameter keys, log tags and a default canvas height. The class is
 * abstract with a protected constructor and holds only constants, so members are read through the
 * class name and no instance is ever needed.
 */
#region using directives


using UnityEngine;

#endregion

/// <summary>
/// Game const.
/// </summary>
public abstract class GameConst
{
    #region public static fields
    public const string NormalRecorder = "hintrecorder";
    public const string AppRecorder = "apprecorder";
    public const string EventRecorder = "eventrecorder";
    public const string HalloweenRecorder = "halloweenrecorder";
    public const string CreatePuzzleRecorder = "create_puzzle_recorder";
    public const string GameRecorder = "gamerecorder";

    public const string HintItemID = "hint";
    /// <summary>
    /// GoldItemID and GemID are the keys the cheat commands pass to GoodsManager and AY_ItemMgr.
    /// Changing either string changes which item those calls touch.
    /// </summary>
    public const string GoldItemID = "gold";
    public const string EnergyItemID = "energy";
    public const string GemID = "gem";

    public const string UpSeeds = "upgradeseeds";
    public const string UpHarvest = "doubleharvest";
    public const string RemoveAds = "noads";
    public const string StarterPack = "starterpack";
    public const string FirstOpenTime = "first_open_time";

    public const string TaskRecorder = "taskrecorder";

    public const string fbRecorder = "fbrecorder";

    #endregion

    #region public static const strings

    public const string CATEG_GAME_PARAMS = "gameparams";
    public const string HIDEWORDS = "hidewords";
    public const string HIDEWORDSCUR = "hidewordscur";

    #endregion

    #region Log Tags

    //common log tags
    public const string ErrorLogTag = "error";

    //viewmgr log tags
    private const string ViewMgrLogTag = "viewmgr";

    //model log tags
    private const string CurrencyLogTag = "currency";

    private const string ProductLogTag = "product";

    private const string PlayerLogTag = "player";

    private const string FileLogTag = "file";

    private const string InfoLogTag = "info";

    private const string MapLogTag = "map";

    private const string GridLogTag = "grid";

    private const string MapPathLogTag = "mappath";

    private const string OrderPanelLogTag = "orderpanel";

    private const string OrderLogTag = "order";

    //mono log tags
    private const string GridItemLogTag = "gridui";

    #endregion

    #region public const fields

    public const int DefaultCanvasHeight = 1920;

    /// <summary>
    /// Log tags are compared against GameDebug's enabled-tag list, and the two-argument Log
    /// overloads lower-case the tag first. Keeping these values lower-case lets them match the
    /// entries SetLogEnable stores for lower-case input.
    /// </summary>
    public const string UIDialogHelperLogTag = "dlghelp";
    public const string ItemGroupMgrLogTag = "itemanim";

    public const string GoodsMgrLogTag = "goods";

    public const string ObjectPoolLogTag = "pool";

    public const string ItemRecoveryLogTag = "itemrecovery";

    public const string currencyType = "currency";

    public const string currencyOrigNum = "currency_num";
    #endregion

    #region contructor

    /// <summary>
    /// Initializes a new instance of the <see cref="GameConst"/> class.
    /// </summary>
    protected GameConst()
    {

    }

    #endregion
}
