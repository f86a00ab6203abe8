/*
 * Integer codes naming where an item gain or spend comes from, passed as the source argument of
 * item calls such as the goods and item manager calls in the cheat commands. The codes are grouped
 * by range: 101 to 125 and 200 to 201 for rewards, 1000 to 1005 for shops, 2000 to 2004 for
 * general actions, 3001 to 3008 for spending gems or gold, 0 for no record and 9999 for cheats.
 * Every value in the class is distinct, so each code identifies exactly one source.
 */
#region using directives


using UnityEngine;

#endregion // using directives

public class GameItemSourceId
{
    #region 奖励金币

    public const int GET_ITEM_SOURCE_PASS_LEVEL = 101;
    
    public const int GET_ITEM_SOURCE_DAILY_PUZZLE = 102;         // 每日谜题奖励
    
    public const int GET_ITEM_SOURCE_QU_REWARD = 103;		//一年一度抽奖界面奖励
    
    public const int GET_ITEM_SOURCE_COME_BACK = 104;		//回访奖	
    
    public const int GET_ITEM_SOURCE_COINS_FIRST_WEEK = 105;		//每周首次完成关卡	
    
    public const int GET_ITEM_SOURCE_COINS_MULTI_STAR = 106;		//单独关卡2、3星、全部收集奖励	
    
    public const int GET_ITEM_SOURCE_COINS_SINGLE_STAR = 107;		//单一关卡1星奖励	
    
    public const int GET_ITEM_SOURCE_COINS_SPECIAL_EACH = 108;		//精心制作关卡奖励	
    
    public const int GET_ITEM_SOURCE_COINS_LUCKY1 = 109;		//每周抽奖1、2奖	
    
    public const int GET_ITEM_SOURCE_COINS_LUCKY2 = 110;		//每周抽奖3奖	
    
    public const int GET_ITEM_SOURCE_COINS_EXTRA_WORDS = 111;	//奖励做满某个等级附加的单词奖励
    
    public const int GET_ITEM_SOURCE_FB_SYNC = 112;         // 绑定账号
    
    public const int GET_ITEM_SOURCE_FB_LIKE = 113;         // FB社区奖励
    
    public const int GET_ITEM_SOURCE_FB_SHARE = 114;         // FB分享
    
    public const int GET_ITEM_SOURCE_NOTIFICATION = 115;        // 通知

    public const int GET_ITEM_SOURCE_TUTORIAL_CMPL = 116;        // 教学关完成奖励

    public const int GET_ITEM_SOURCE_INIT_FIXED = 117;        // 初始化状态
    
    public const int GET_ITEM_SOURCE_REWARD_AD_PL = 118;        	// 广告(POP Loss)奖励
    
    public const int GET_ITEM_SOURCE_GOLD_LETTER = 119;        	// 点出金字
    
    public const int GET_ITEM_SOURCE_REMOVE_AD = 120;	// 去广告
    
    public const int GET_ITEM_SOURCE_FINISH_GAME = 121;	// 完成游戏
    
    public const int GET_ITEM_SOURCE_PASS_SUBLEVEL = 122; // 完成小关
    
    public const int GET_ITEM_SOURCE_FREE_HINT = 123; // 每周免费
	
    public const int GET_ITEM_SOURCE_DAILY_TASK = 124; // 每日任务
	
    public const int GET_ITEM_SOURCE_GOLD_STAR = 125; // 全金字

    #endregion
	

    #region 奖励气球气球

    public const int GET_ITEM_SOURCE_AUTORECOVERY = 200;        // 自动填充

    public const int GET_ITEM_SOURCE_SPIN = 201;				// 转盘

    #endregion // 奖励气球气球

    #region 技能商店

    /// <summary>
    /// 1000 heads the shop range and is commented as not recorded, unlike the shop codes after it.
    /// </summary>
    public const int GET_ITEM_SOURCE_NONE_SHOP = 1000;          // 不纪录
    public const int GET_ITEM_SOURCE_PET_SHOP = 1001;
    public const int GET_ITEM_SOURCE_GROCERY_SHOP = 1002;
    public const int GET_ITEM_SOURCE_FURNITURE_SHOP = 1003;
    public const int GET_ITEM_SOURCE_TOY_SHOP = 1004;

    public const int GET_ITEM_SOURCE_HALLOWEEN_SHOP = 1005;

    #endregion

    #region 通用接口
    public const int GET_ITEM_SOURCE_UNDEFINED = 2000;     // 找不到位置
    public const int GET_ITEM_SOURCE_ORDER = 2001;// 完成任务
    public const int GET_ITEM_SOURCE_LEVELUP = 2002;// levelup
    public const int GET_ITEM_SOURCE_SELLPDT = 2003;// 卖
    public const int GET_ITEM_SOURCE_PURCHASE = 2004;// 买
    #endregion
    
    #region 使用钻石相关
    /// <summary>
    /// This range covers spending rather than gaining: the first five codes are for gems and the
    /// last three for gold.
    /// </summary>
    public const int USE_GEM_4_BUILDING = 3001;
    public const int USE_GEM_4_BUY_DECORATE = 3002;
    public const int USE_GEM_4_SPEEDUP = 3003;
    public const int USE_GEM_4_DOUBLE_SEEDS = 3004;
    public const int USE_GEM_4_DOUBLE_HARVEST = 3005;
    public const int USE_GOLD_4_BUY_TILE = 3006;
    public const int USE_GOLD_4_BUY_ITEM = 3007;
    public const int USE_GOLD_4_BUY_ORDERS = 3008;
    #endregion
    
    /// <summary>
    /// Zero is commented as meaning no usage record is kept.
    /// </summary>
    public const int ITEM_USE_NONE = 0;	// 不使用记录
    
    /// <summary>
    /// The rich cheat passes this code for its gold grant and the poor cheat for its gold removal,
    /// so it tags both gains and spends.
    /// </summary>
    public const int ITEM_CHEAT = 9999; // 作弊
}
