/*
 * Holds the player's saved progress as public fields on one shared instance and moves it to and
 * from ObscuredPrefs. OnEnable sets Instance and runs DataLoad, which reads every key into the
 * fields. Other components change the fields and then call the matching DataSave method, each of
 * which writes one group back under the same keys DataLoad reads. Coins are a BigInteger kept as a
 * decimal string and parsed by ConvertBigInteger. The two reset methods overwrite stored keys with
 * starting values, and only DataRESETByOutStore reloads the fields afterwards.
 */
using UnityEngine;
using ScottGarland;

public class GameDataManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in OnEnable, so it stays null until this component has been enabled.
    /// </summary>
    public static GameDataManager Instance;

    public int i_login_count;       //로그인 횟수

    /// <summary>
    /// Stored as a decimal string under Str_savedata_coin so it is not limited to int range;
    /// DataSaveCoinJam writes it.
    /// </summary>
    public BigInteger big_coin;     // 플레이어의 보유량
    /// <summary>
    /// Holds the string read by the last DataLoad. Saves write big_coin.ToString() directly, so
    /// none of them update this field.
    /// </summary>
    public string str_savedata_coin;
    public int i_jam;


    public int i_playerGunLevel;      // 플레이어의 data
    public int i_gun_equiped_index;
    /// <summary>
    /// Opened flag per gun index. The serialized array's length sets how many Is_opened_gun_ keys
    /// are read, written and reset.
    /// </summary>
    public bool[] is_opened_gun;

    //out store variables
    public int i_OutStoreDMGLevel;
    public int i_OutStoreCoinLevel;
    public int i_OutStoreCriticalLevel;
    public bool isOutStoreNow;

    // 어시스턴스 lv 
    public int i_assistFireLevel;
    public int i_assistElectronicLevel;
    /// <summary>
    /// 0 means the cannon is not bought. At that level AssistCannon hides its cannon object and
    /// skips its firing timer.
    /// </summary>
    public int i_assistCannonLevel;
    public int i_assistMagicianLevel;

    //Skill isUsed
    public bool isCoinDropSkillUsed;
    //Skill Levels
    public int i_skillFiveHitCout;
    public int i_skillLeadershipLv;
    public int i_skillAssistantSpeedLv;

    //dungeon& EnemyData
    //던전 몇층인지
    public int i_DungeonFloor;
    //적들의 lv
    public int i_EnemyLevel;
    public int i_EnemySpawnIndex;
    /// <summary>
    /// Set only by DataSaveUploadMaxFloor. Its key is the lowercase i_maxFloor, which both the load
    /// and the save use.
    /// </summary>
    public int i_maxFloor;
    public int i_bossIndex;

    //Colors
    public Color color_normalText;
    /// <summary>
    /// AssistCannon colors its damage label with this while five-hit mode is on, and with
    /// color_normalText otherwise.
    /// </summary>
    public Color color_DMGBoosterText;

    public bool isGDPRAgreed;

    //forOnce
    public bool isRateOnce;
    public bool isTutorialOnce;
    public bool isAskedNewGun;

    private void OnEnable()
    {
        Instance = this;

        DataLoad();
    }

    /// <summary>
    /// Parses an unsigned decimal string digit by digit: multiply the total by 10, then add the
    /// digit's offset from '0'. For example, "1205" goes 1, 12, 120, 1205. An empty string returns
    /// 0. The input is expected to hold only the digits 0 to 9, as BigInteger.ToString writes for a
    /// non-negative value.
    /// </summary>
    private BigInteger ConvertBigInteger(string value)
    {
        BigInteger tmpVariable = 0;
        for (int i = 0; i < value.Length; i++)
        {
            tmpVariable *= 10;
            tmpVariable += value[i] - '0';
        }
        return tmpVariable;
    }

    #region data load
    void DataLoad()
    {

        i_login_count = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_login_count", 0);

        i_jam = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_jam", 0);
        str_savedata_coin = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Str_savedata_coin", "0");
        big_coin = ConvertBigInteger(str_savedata_coin);

        // Written before the loop below, so gun 0 loads as opened whenever the array has an
        // element, even after a reset stored false for it.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Is_opened_gun_0", true);

        i_playerGunLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_playerGunLevel", 1);

        // These four levels and the skill values below default to the field's current value.
        // Before anything is saved, the fields' initial values act as the starting levels.
        i_assistFireLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_assistFireLevel", i_assistFireLevel);
        i_assistElectronicLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_assistElectronicLevel", i_assistElectronicLevel);
        i_assistCannonLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_assistCannonLevel", i_assistCannonLevel);
        i_assistMagicianLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_assistMagicianLevel", i_assistMagicianLevel);

        // On a fresh save, floor, enemy level and spawn index start at 1, and the boss index
        // starts at 0.
        i_DungeonFloor = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_DungeonFloor", 1);
        i_EnemyLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_EnemyLevel", 1);
        i_EnemySpawnIndex = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_EnemySpawnIndex", 1);
        i_maxFloor = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("i_maxFloor", 1);
        i_bossIndex = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_bossIndex", 0);



        isCoinDropSkillUsed = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("IsCoinDropSkillUsed", isCoinDropSkillUsed);
        i_skillLeadershipLv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_skillLeadershipLv", i_skillLeadershipLv);
        i_skillFiveHitCout = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_skillFiveHitCout", i_skillFiveHitCout);
        i_skillAssistantSpeedLv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_skillAssistantSpeedLv", i_skillAssistantSpeedLv);

        i_OutStoreDMGLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_OutStoreDMGLevel", 0);
        i_OutStoreCoinLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_OutStoreCoinLevel", 0);
        i_OutStoreCriticalLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_OutStoreCriticalLevel", 0);

        isOutStoreNow = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("IsOutStoreNow", false);

        i_gun_equiped_index = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("I_gun_equiped_index", 0);

        for (int i = 0; i < is_opened_gun.Length; i++)
        {
            is_opened_gun[i] = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("Is_opened_gun_" + i, false);
        }


        isGDPRAgreed = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("IsGDPRAgreed", false);

        isRateOnce = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("IsRateOnce", false);
        isTutorialOnce = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("IsTutorialOnce", false);
        isAskedNewGun = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("IsAskedNewGun", false);

    }

    #endregion

    #region data save
    /// <summary>
    /// Each DataSave method writes one group of fields to storage without changing them. None saves
    /// everything, so call the one matching the fields you changed.
    /// </summary>
    public void DataSaveLoginCount()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_login_count", i_login_count);
    }
    /// <summary>
    /// Saves both currencies together. AssistCannon calls this right after changing big_coin.
    /// </summary>
    public void DataSaveCoinJam()
    {
     
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_jam", i_jam);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Str_savedata_coin", big_coin.ToString());

    }

    public void DataSaveOnce()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsGDPRAgreed", isGDPRAgreed);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsRateOnce", isRateOnce);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsTutorialOnce", isTutorialOnce);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsAskedNewGun", isAskedNewGun);
    }

    /// <summary>
    /// Saves the player gun level and all four assistant levels.
    /// </summary>
    public void DataSaveGunLv()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_playerGunLevel", i_playerGunLevel);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistFireLevel", i_assistFireLevel);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistElectronicLevel", i_assistElectronicLevel);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistCannonLevel", i_assistCannonLevel);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistMagicianLevel", i_assistMagicianLevel);


    }

    public void DataSaveEnemy()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_DungeonFloor", i_DungeonFloor);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_EnemyLevel", i_EnemyLevel);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_EnemySpawnIndex", i_EnemySpawnIndex);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_bossIndex", i_bossIndex);
    }

    /// <summary>
    /// Copies the current floor into i_maxFloor without comparing, so callers decide when the floor
    /// is a new maximum. The score goes to the leaderboard only while the game service is
    /// connected; otherwise it is only stored locally.
    /// </summary>
    public void DataSaveUploadMaxFloor()
    {
        i_maxFloor = i_DungeonFloor;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("i_maxFloor", i_maxFloor);

        //게임서비스에 스코어 보내기
        if (UM_GameServiceManager.Instance.IsConnected)
        {
            SocialManager.Instance.OnLeaderboardScoreUpload(i_maxFloor);
        }
    }

    public void DataSaveSkill()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsCoinDropSkillUsed", isCoinDropSkillUsed);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_skillLeadershipLv", i_skillLeadershipLv);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_skillFiveHitCout", i_skillFiveHitCout);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_skillAssistantSpeedLv", i_skillAssistantSpeedLv);
    }

    public void DataSaveInapp()
    {
    }

    /// <summary>
    /// Saves the out-store upgrade levels, gun ownership flags, equipped gun index and the
    /// isOutStoreNow flag.
    /// </summary>
    public void DataSaveOutstore()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_OutStoreDMGLevel", i_OutStoreDMGLevel);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_OutStoreCoinLevel", i_OutStoreCoinLevel);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_OutStoreCriticalLevel", i_OutStoreCriticalLevel);

        for (int i = 0; i < is_opened_gun.Length; i++)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Is_opened_gun_" + i, is_opened_gun[i]);

        }
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_gun_equiped_index", i_gun_equiped_index);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsOutStoreNow", isOutStoreNow);

    }
    #endregion

    //data reset

    public void DataRESET()
    {
        // Full reset: writes starting values to storage for currencies, levels, dungeon, skills,
        // out-store data, gun flags and one-time flags. It also writes IsNoadsMode,
        // IsTimeDoubleMode and IsAutoShootMode, which DataLoad here does not read. I_login_count
        // and i_maxFloor are left as stored. Only big_coin changes in memory; every other field
        // keeps its value until the next DataLoad.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_jam", 0);

        big_coin = 0;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Str_savedata_coin", big_coin.ToString());

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_playerGunLevel", 1);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistFireLevel", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistElectronicLevel", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistCannonLevel", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistMagicianLevel", 0);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_DungeonFloor", 1);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_EnemyLevel", 1);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_EnemySpawnIndex", 1);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_bossIndex", 0);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsCoinDropSkillUsed", false);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_skillLeadershipLv", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_skillFiveHitCout", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_skillAssistantSpeedLv", 0);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsNoadsMode", false);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_OutStoreDMGLevel", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_OutStoreCoinLevel", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_OutStoreCriticalLevel", 0);

        for (int i = 0; i < is_opened_gun.Length; i++)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("Is_opened_gun_" + i, false);
        }

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsOutStoreNow", false);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_gun_equiped_index", 0);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsGDPRAgreed", false);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsRateOnce", false);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsTutorialOnce", false);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsAskedNewGun", false);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsTimeDoubleMode", false);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsAutoShootMode", false);

    }

    public void DataRESETByOutStore()
    {
        // Out-store reset: clears coins, levels, dungeon position and skills, but keeps jam, boss
        // index, out-store levels, opened guns and one-time flags. It then reloads all fields
        // through DataLoad and refreshes GunManager, in that order so the refresh sees the reset
        // values.
        big_coin = 0;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Str_savedata_coin", big_coin.ToString());

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_playerGunLevel", 1);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistFireLevel", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistElectronicLevel", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistCannonLevel", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_assistMagicianLevel", 0);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_DungeonFloor", 1);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_EnemyLevel", 1);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_EnemySpawnIndex", 1);

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsCoinDropSkillUsed", false);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_skillLeadershipLv", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_skillFiveHitCout", 0);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_skillAssistantSpeedLv", 0);

        //가지고 있는 총 값 넣어주기
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("I_gun_equiped_index", i_gun_equiped_index);

        DataLoad();
        GunManager.Instance.GunRefresh();
    }

}
