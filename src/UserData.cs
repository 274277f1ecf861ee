/*
 * Keeps player progress in PlayerPrefs through static getters and setters: coins, stars, per-level
 * star results and play counts, the highest unlocked map, background skin, last played level and
 * one-time flags. Per-level entries are stored under a prefix plus the level ID. Most setters take
 * IsSave to flush to disk at once, while AddJoinLevelNum, SetLastPlayId and SetOnceConfigFinish
 * always flush. GetCanplayLevel and GetCanPlayStageIndex combine these records with template and
 * API lookups to choose where the player continues.
 */
using UnityEngine;

public class UserData
{
    public static int JoinLevelNum = 0;
    public static string USER_COIN = "USER_COIN";
    public static string USER_STAR = "USER_STAR";
    const string MaxPassLevelName= "MaxPassLevelName";
    /// <summary>
    /// Prefix keys get the level ID appended, so level 1001's stars live under LEVELPASSNAME_1001.
    /// </summary>
    const string LEVELPASSNAME = "LEVELPASSNAME_";
    const string LEVELJOINNAME = "LEVELJOINNAME_";
    const string FIRSTPASSJOINNUM = "FIRSTPASSJOINNUM_";
    const string FIRSTGETFULLSTARJOINNUM = "FIRSTGETFULLSTARJOINNUM_";
    public const string BackGroundSkinName = "BackGroudSkinName";
    /// <summary>
    /// Skin ID returned by GetBackGroundSkin when none has been saved.
    /// </summary>
    public const int NomalBackGroundSkinID=2;
    public const string LastPlayID = "LastPlayID";
    public const string HintFingerHelpName = "HintFingerName";
    /// <summary>
    /// 获得玩家金币数量
    /// </summary>
    /// <returns></returns>
    public static int GetUserCoin()
    {
        // Returns 0 until a coin count has been saved.
        return PlayerPrefs.GetInt(USER_COIN, 0);
    }
    /// <summary>
    /// 设置玩家当前金币数量
    /// </summary>
    /// <param name="coin"></param>
    public static void SetUserCoin(int coin, bool IsSave = true)
    {
        // With IsSave false the new value is set in PlayerPrefs but not flushed to disk by this
        // call.
        PlayerPrefs.SetInt(USER_COIN, coin);
        if (IsSave)
        {
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 增加玩家当前金币数量
    /// </summary>
    /// <param name="addcoin"></param>
    public static void AddUserCoin(int addcoin, bool IsSave = true)
    {
        // Read, add, write: 100 coins plus -30 stores 70, and nothing stops the total from going
        // below zero.
        int CoinNum = GetUserCoin();
        CoinNum = CoinNum + addcoin;
        PlayerPrefs.SetInt(USER_COIN, CoinNum);
        if (IsSave)
        {
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 获得玩家当前星星数量
    /// </summary>
    /// <returns></returns>
    public static int GetUserStar()
    {
        return PlayerPrefs.GetInt(USER_STAR, 0);
    }
    /// <summary>
    /// 设置玩家当前星星数量
    /// </summary>
    /// <param name="star"></param>
    public static void SetUserStar(int star, bool IsSave = true)
    {
        PlayerPrefs.SetInt(USER_STAR, star);
        if (IsSave)
        {
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 增加玩家当前星星数量
    /// </summary>
    /// <param name="addstar"></param>
    public static void AddUserStar(int addstar, bool IsSave = true)
    {
        // Same read-add-write as AddUserCoin, applied to the star count.
        int StarNum = GetUserStar();
        StarNum = StarNum + addstar;
        PlayerPrefs.SetInt(USER_STAR, StarNum);
        if (IsSave)
        {
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 获得游戏总星数量
    /// </summary>
    /// <returns></returns>
    public static int GetUserAllStar()
    {
        int star = 9;//每关3颗星
        int stagenum = 3;//共多少Stage
        // Multiplies 9 × 3 by the StageTemplate entry count, so 4 entries give 108.
        return star * stagenum * StageTemplate.Dic().Count;
    }
    /// <summary>
    /// 获得闯关检点
    /// </summary>
    /// <param name="key">关卡ID</param>
    /// <returns>开启星星数量</returns>
    private static string GetPassLevelStarName(int key)
    {
        return LEVELPASSNAME + key;
    }
    /// <summary>
    /// 获得闯关检点
    /// </summary>
    /// <param name="key">关卡ID</param>
    /// <returns>开启星星数量</returns>
    public static int GetPassLevelStar(int key)
    {
        // Returns 0 when the level has no saved result; GetCanplayLevel treats that as not yet
        // played.
        return PlayerPrefs.GetInt(GetPassLevelStarName(key), 0);
    }
    /// <summary>
    /// 设置闯关检点
    /// </summary>
    /// <param name="key">关卡ID</param>
    /// <param name="star">开启星星数量</param>
    public static void SetPassLevelStar(int key, int star, bool IsSave = true)
    {
        // Overwrites any earlier result; keeping the best one is up to the caller.
        PlayerPrefs.SetInt(GetPassLevelStarName(key), star);
        if (IsSave)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 获得关卡参与数量字段
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private static string GetJoinLevelNumName(int key)
    {
        return LEVELJOINNAME + key;
    }
    public static int GetJoinLevelNum(int key)
    {
        return PlayerPrefs.GetInt(GetJoinLevelNumName(key), 0);
    }
    public static void AddJoinLevelNum(int key)
    {
        // Increments by one and always saves, so a first call on a fresh level stores 1.
        int CurrCount = GetJoinLevelNum(key);
        CurrCount++;
        PlayerPrefs.SetInt(GetJoinLevelNumName(key), CurrCount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获得当前关第一次通关时一共参加了几局
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private static string GetFirstPassJoinNumName(int key)
    {
        return FIRSTPASSJOINNUM + key;
    }
    /// <summary>
    /// 设置当前关第一次通关时一共参加了几局
    /// </summary>
    /// <param name="key"></param>
    public static void SetFirstPassJoinNum(int key, bool IsSave = true)
    {
        // Copies the play count at call time, so it includes the current round only if
        // AddJoinLevelNum ran first. Each call overwrites, so recording only the first pass is up
        // to the caller.
        int CurrCount = GetJoinLevelNum(key);
        PlayerPrefs.SetInt(GetFirstPassJoinNumName(key), CurrCount);
        if (IsSave)
        {
            PlayerPrefs.Save();
        }

    }
    /// <summary>
    /// 获取当前关第一次通关时一共参加了几局
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static int GetFirstPassJoinNum(int key)
    {
        return PlayerPrefs.GetInt(GetFirstPassJoinNumName(key), 0);
    }


    /// <summary>
    /// 获得当前关第一次得满星时一共参加了几局
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private static string GetFirstGetFullStarJoinNumName(int key)
    {
        return FIRSTGETFULLSTARJOINNUM + key;
    }
    /// <summary>
    /// 设置当前关第一次得满星时一共参加了几局
    /// </summary>
    /// <param name="key"></param>
    public static void SetFirstGetFullStarJoinNum(int key, bool IsSave = true)
    {
        // Takes the same snapshot of the play count as SetFirstPassJoinNum, stored under the
        // full-star key.
        int CurrCount = GetJoinLevelNum(key);
        PlayerPrefs.SetInt(GetFirstGetFullStarJoinNumName(key), CurrCount);
        if (IsSave)
        {
            PlayerPrefs.Save();
        }

    }
    /// <summary>
    /// 获取当前关第一次得满星时一共参加了几局
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static int GetFirstGetFullStarJoinNum(int key)
    {
        return PlayerPrefs.GetInt(GetFirstGetFullStarJoinNumName(key), 0);
    }

    /// <summary>
    /// 设置玩家已经解锁到的最大世界大地图
    /// </summary>
    /// <param name="key"></param>
    public static void SetMaxPassLevelName(int key, bool IsSave = true)
    {
        // Stored as an int under the MaxPassLevelName key, replacing the previous value.
        PlayerPrefs.SetInt(MaxPassLevelName,key);
        if (IsSave)
        {
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 获取玩家已经解锁到的最大世界大地图
    /// </summary>
    /// <returns></returns>
    public static int  GetMaxPassLevelName()
    {
        // Returns 0 when never set.
        return PlayerPrefs.GetInt(MaxPassLevelName,0);
    }
    /// <summary>
    /// 获取玩家背景皮肤
    /// </summary>
    /// <returns></returns>
    public static int GetBackGroundSkin()
    {
        return PlayerPrefs.GetInt(BackGroundSkinName,NomalBackGroundSkinID);
    }
    /// <summary>
    /// 设置玩家背景皮肤
    /// </summary>
    /// <param name="id"></param>
    /// <param name="IsSave"></param>
    public static void SetBackGroundSkin(int id, bool IsSave = true)
    {
        PlayerPrefs.SetInt(BackGroundSkinName, id);
        if (IsSave)
        {
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 玩家玩到的最后关卡
    /// </summary>
    public static void SetLastPlayId(int key)
    {
        // Always flushes to disk, unlike the setters that take an IsSave flag.
        PlayerPrefs.SetInt(LastPlayID, key);
        PlayerPrefs.Save();
    }
    public static int GetLastPlayId()
    {
        // Falls back to level 1001 when nothing has been saved.
        return PlayerPrefs.GetInt(LastPlayID, 1001);
    }

    /// <summary>
    /// 获得下一关
    /// </summary>
    /// <returns></returns>
    public static MapTemplate GetCanplayLevel()
    {
        int LastPlayID = UserData.GetLastPlayId();
        int LastPlayStar = UserData.GetPassLevelStar(LastPlayID);
        //没玩过当前就玩当前
        if (LastPlayStar <= 0)
        {
            // A saved result of 0 stars means the last level is still unfinished, so it is offered
            // again.
            return MapTemplate.Tem(LastPlayID);
        }

        // The next level's ID is taken as the last one plus 1. If 1005 was last played with 2
        // stars, 1006 is checked and returned only if API.LevelIsUnlock accepts it; otherwise 1005
        // is returned again.
        int NewId = LastPlayID + 1;
        MapTemplate Map = MapTemplate.Tem(NewId);
        bool isUnlock = API.LevelIsUnlock(Map);
        //如果没解锁玩法，跳转当前
        if (!isUnlock)
        {
            return MapTemplate.Tem(LastPlayID);
        }
        return Map;
    }
    /// <summary>
    /// 检查玩家所在Stage
    /// </summary>
    /// <returns></returns>
   
    public static int GetCanPlayStageIndex()
    {
        // Parses the map template's key string as an int and returns the stage template's icon
        // minus one, so an icon of 3 gives 2.
        int id = int.Parse(UserData.GetCanplayLevel().key);
        return API.GetStageTempByMapTemp(id).icon - 1;
    }

    /// <summary>
    /// 玩一次教程
    /// </summary>
    /// <param name="name"></param>
    public static void SetOnceConfigFinish(string name)
    {
        // Any name works as a flag key; it is set to 1 and saved at once.
        PlayerPrefs.SetInt(name,1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 玩过一次新手独
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool IsOnceConfigFinish(string name)
    {
        // GetInt without a default returns 0 for a missing key, so an unset name reads as false.
        return PlayerPrefs.GetInt(name) == 1;
    }

}
