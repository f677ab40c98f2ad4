/*
 * Checks BigIn.Tostringbig's short number format, and checks that GameDataManager reads back from
 * the save file what its save methods wrote. No scene is started; the component is built by hand
 * on a bare GameObject.
 */
using System.Linq;
using ScottGarland;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Rules that need no scene: number formatting and what GameDataManager saves and loads.</summary>
    public class SaveAndNumberTests : GameTest
    {
        [Fact]
        public void Tostringbig_keeps_three_digits_and_names_the_step()
        {
            // Values under 1000 print as they are. Larger ones keep their first three digits plus
            // a suffix for how many digits were dropped: 1234 drops one (A) and 10000 drops two
            // (B). The largest steps use two lower-case letters.
            Assert.Equal("999", BigIn.Tostringbig(999));
            Assert.Equal("123A", BigIn.Tostringbig(1234));
            Assert.Equal("100B", BigIn.Tostringbig(10000));
            Assert.Equal("999J", BigIn.Tostringbig(new BigInteger("99999999999999")));
            Assert.Equal("123aj", BigIn.Tostringbig(new BigInteger("1234" + new string('0', 39))));
        }

        static GameDataManager Enable()
        {
            // The object stays inactive while the nine-entry is_opened_gun array is assigned, and
            // the component is switched on only after the array exists.
            var go = new GameObject("GameDataManager");
            go.SetActive(false);
            var data = go.AddComponent<GameDataManager>();
            data.is_opened_gun = new bool[9];
            go.SetActive(true);
            return data;
        }

        [Fact]
        public void GameDataManager_loads_what_it_saved()
        {
            // Engine.Clear empties the scene and PlayerPrefs.Open points at this scenario's new
            // file, so the first Enable sees defaults: no coins, gun level 1 and the first gun
            // open.
            Engine.Clear();
            PlayerPrefs.Open(save);
            GameDataManager data = Enable();
            Assert.Equal("0", data.big_coin.ToString());
            Assert.Equal(1, data.i_playerGunLevel);
            Assert.True(data.is_opened_gun[0]);

            data.big_coin = new BigInteger("123456789012345678901234567890");
            data.i_jam = 4321;
            data.i_playerGunLevel = 7;
            data.i_assistCannonLevel = 3;
            data.is_opened_gun[4] = true;
            data.isTutorialOnce = true;
            data.isAskedNewGun = true;
            data.DataSaveCoinJam();
            data.DataSaveGunLv();
            data.DataSaveOutstore();
            data.DataSaveOnce();

            // Clearing the scene and reopening the file reads it again, so the values below come
            // from disk. A 30-digit coin count survives, and isRateOnce, never set, stays false.
            Engine.Clear();
            PlayerPrefs.Open(save);
            data = Enable();
            Assert.Equal("123456789012345678901234567890", data.big_coin.ToString());
            Assert.Equal(4321, data.i_jam);
            Assert.Equal(7, data.i_playerGunLevel);
            Assert.Equal(3, data.i_assistCannonLevel);
            // The open gun slots are the default first one plus the one set above.
            Assert.Equal(new[] { 0, 4 }, Enumerable.Range(0, 9).Where(i => data.is_opened_gun[i]));
            Assert.True(data.isTutorialOnce && data.isAskedNewGun);
            Assert.False(data.isRateOnce);
        }
    }
}
