/*
 * Drives the menu screens end to end by sending text commands to a Driver host and reading
 * component values back as strings. Player progress is seeded directly through the
 * GlobalController singleton's Player. The tests then click, tap and wait, and assert on shown
 * values, on the sounds printed in Do output and on Engine.Errors staying empty. The helpers build
 * a session, swap the main menu for another panel, or fly into zone 1. The options test starts a
 * second Driver on the first one's PrefsPath to check that settings are kept.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The menu jobs of issue 12 driven through the host: hangar, options, header, zone map,
    /// loading and tech tree, with the rules they rest on.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// These rich-text strings are compared verbatim with MenuZonesManager.SelectedNodeStatus,
        /// so the color tags must match exactly.
        /// </summary>
        private const string Locked = "<#FF0000>Locked</color>";
        private const string Unlocked = "<#00FF00>Unlocked</color>";

        /// <summary>
        /// Tests write player progress through this singleton before they open or reopen the panel
        /// that displays it.
        /// </summary>
        private static GlobalController GC
        {
            get { return Singleton<GlobalController>.Instance; }
        }

        /// <summary>
        /// Turning on MasterAudio.PrintEvents makes each later Do output include lines such as
        /// "audio: play Error", which tests assert on. The caller owns the returned Driver and
        /// disposes it with using.
        /// </summary>
        private static Driver Menu()
        {
            Driver game = new Driver();
            game.Do("wait 1", "set MasterAudio.PrintEvents true");
            return game;
        }

        /// <summary>
        /// The panel name is quoted because names such as "ZoneMap Panel" contain a space. The 0.1
        /// s wait lets the swap finish before anything is read.
        /// </summary>
        private static void OpenPanel(Driver game, string panel)
        {
            game.Do("close \"MainMenu Panel\"", "open \"" + panel + "\"", "wait 0.1");
        }

        /// <summary>
        /// The 2 s wait matches the zone map test, whose camera is back at the origin after the
        /// same wait.
        /// </summary>
        private static void EnterZoneOne(Driver game)
        {
            OpenPanel(game, "ZoneMap Panel");
            game.Do("click \"ZoneMap Panel\" GoToZone1", "wait 2");
        }

        [Fact]
        public void HangarShowsUnlockedShipsAndClickSelectsShipWithBestBonus()
        {
            using (Driver game = Menu())
            {
                // Baseline: ship 2's hangar slot is hidden, so the later True comes from the
                // unlock and the reopen.
                Assert.Equal("False", game.Show("R2 GameObject.activeSelf"));
                // Ship 2 and skill 1 of ship 2 are granted. The skill is what adds the "+20" to
                // the warp energy shown below.
                GC.Player.UnlockShip(2);
                GC.Player.UnlockSkill(2, 1);
                // Reopening the main menu rebuilds the hangar from the new player data before R2
                // is selected. The ship after it (R3) stays hidden.
                game.Do("close \"MainMenu Panel\"", "open \"MainMenu Panel\"", "click R2 SetShipActive", "wait 0.1");

                Assert.Equal("True", game.Show("R2 GameObject.activeSelf"));
                Assert.Equal("False", game.Show("R3 GameObject.activeSelf"));
                Assert.Equal("True", game.Show("R2Active GameObject.activeSelf"));
                Assert.Equal("False", game.Show("R1Active GameObject.activeSelf"));
                Assert.Equal("Hawk", game.Show("ShipInfo MenuShipInfo.ShipName"));
                // The skill bonus is appended after the base value in its own color tag: a base of
                // 60 plus 20 from skill 2_1.
                Assert.Equal("60 <#63f4fd>+20</color>", game.Show("ShipInfo MenuShipInfo.ShipWarpEnergy"));
                Assert.Equal("120", game.Show("ShipInfo MenuShipInfo.ShipEnergy"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void OptionsSlidersSetVolumesThatARestartedHostKeeps()
        {
            // A bare Driver is used because this test asserts no sounds.
            using (Driver game = new Driver())
            {
                game.Do("wait 1", "click \"MainMenu Panel\" ShowOptionsDlg", "set SFXVolume UISlider.value 0.3",
                    "set MusicVolume UISlider.value 0.6", "click \"MainMenu Panel\" ApplySoundSettings");
                Assert.Equal("0.3", game.Show("MasterAudio.MasterVolumeLevel"));
                Assert.Equal("0.6", game.Show("MasterAudio.PlaylistMasterVolume"));
                // A second host on the same prefs path stands in for a restart. It must read the
                // stored volumes by itself.
                using (Driver again = new Driver(game.PrefsPath))
                {
                    // The 2 s wait gives the restarted host time to load the prefs and apply them
                    // to MasterAudio and the sliders.
                    again.Do("wait 2");
                    Assert.Equal("0.3", again.Show("MasterAudio.MasterVolumeLevel"));
                    Assert.Equal("0.6", again.Show("MasterAudio.PlaylistMasterVolume"));
                    Assert.Equal("0.3", again.Show("SFXVolume UISlider.value"));
                }
            }
        }

        /// <summary>
        /// Credits, exp and score are grouped by thousands with a space (12345 becomes "12 345"),
        /// and power packs are not. Zero checks that no separator is added to a short value.
        /// </summary>
        [Theory]
        [InlineData(12345, "12 345", "12345")]
        [InlineData(0, "0", "0")]
        public void HeaderShowsThePlayersValuesGroupedByThousands(int value, string grouped, string plain)
        {
            using (Driver game = Menu())
            {
                // This is the only scored level, so the header score equals value.
                GC.Player.SetScore(1, 1, value);
                game.Do("set GlobalController.PlayerCredits " + value, "set GlobalController.PlayerExp " + value,
                    "set GlobalController.PowerUps " + value);
                Assert.Equal(grouped, game.Show("\"MainMenu Panel\" MenuHeader.PlayerCreditsStr"));
                Assert.Equal(grouped, game.Show("\"MainMenu Panel\" MenuHeader.PlayerExpStr"));
                Assert.Equal(grouped, game.Show("\"MainMenu Panel\" MenuHeader.PlayerScoreStr"));
                Assert.Equal(plain, game.Show("\"MainMenu Panel\" MenuHeader.PowerPacksStr"));
            }
        }

        [Fact]
        public void ZoneMapSelectsLevelsPlaysNoLockedLevelAndGoesBack()
        {
            using (Driver game = Menu())
            {
                // Level 1 of zone 1 scores 250. Level 2 is unlocked but left without a score.
                GC.Player.SetScore(1, 1, 250);
                GC.Player.UnlockLevel(1, 2);
                OpenPanel(game, "ZoneMap Panel");
                // Zone 2 is locked, so the click only plays the Error sound.
                Assert.Contains("audio: play Error", game.Do("click \"ZoneMap Panel\" GoToZone2"));
                // A second tap during the slide-out is ignored: one flight of 1000 into the zone.
                game.Do("click \"ZoneMap Panel\" GoToZone1", "wait 0.2", "click \"ZoneMap Panel\" GoToZone1", "wait 2", "tap Node1_3");
                // After the single flight in, the camera sits at the origin and the selector has
                // moved to node 3's position.
                Assert.Equal("(0.0, 0.0, 0.0)", game.Show("ZoneCamera Transform.localPosition"));
                Assert.Equal("(-400.0, -500.0, 0.0)", game.Show("ZoneSelector1 Transform.localPosition"));

                // Level 2 is unlocked but has no score: only level 1 counts as completed.
                Assert.Equal("Alpha Sector  -  Completed 1 of 10", game.Show("\"ZoneMap Panel\" MenuZonesManager.ZoneName"));
                // Node 3 was never unlocked, so it shows Locked.
                Assert.Equal("Alpha 3", game.Show("\"ZoneMap Panel\" MenuZonesManager.SelectedNodeName"));
                Assert.Equal(Locked, game.Show("\"ZoneMap Panel\" MenuZonesManager.SelectedNodeStatus"));
                // Play on a locked node must not start a load: one second later the scene is still
                // Menu.
                game.Do("click \"ZoneMap Panel\" PlayLevel", "wait 1");
                Assert.Equal("Menu", game.Show("Engine.ActiveScene"));

                // Node 1 is unlocked and reports the 250 set above.
                game.Do("tap Node1_1");
                Assert.Equal(Unlocked, game.Show("\"ZoneMap Panel\" MenuZonesManager.SelectedNodeStatus"));
                Assert.Equal("250", game.Show("\"ZoneMap Panel\" MenuZonesManager.SelectedNodeScore"));
                // This mirrors the double tap on the way in. The camera must end at z -1000, a
                // single 1000 flight back, with the zone name cleared.
                game.Do("click \"ZoneMap Panel\" GoBack", "wait 0.2", "click \"ZoneMap Panel\" GoBack", "wait 3");
                // Do returns the raw "name = value" line. Ending in "ZoneName =" shows that the
                // value is now empty.
                Assert.EndsWith("ZoneName =", game.Do("show \"ZoneMap Panel\" MenuZonesManager.ZoneName").Trim());
                Assert.Equal("(0.0, 0.0, -1000.0)", game.Show("ZoneCamera Transform.localPosition"));
                // A GoBack from the zone overview leaves the map for the main menu.
                game.Do("click \"ZoneMap Panel\" GoBack", "wait 0.1");
                Assert.Equal("True", game.Show("\"MainMenu Panel\" GameObject.activeSelf"));
                Assert.Equal("False", game.Show("\"ZoneMap Panel\" GameObject.activeSelf"));
                Assert.Empty(Engine.Errors);
            }
        }

        /// <summary>Level 10 is won; zone 2 opens only if every other level of zone 1 already has a score.</summary>
        [Theory]
        [InlineData(9, "<#09FF00>Unlocked</color>", "audio: play Click")]
        [InlineData(8, "<#FF0000>Locked</color>", "audio: play Error")]
        public void ZoneTwoOpensOnceEveryZoneOneLevelHasAScore(int scoredLevels, string status, string sound)
        {
            // A bare Driver is used, and sound printing is turned on only after returning from the
            // level.
            using (Driver game = new Driver())
            {
                // All ten levels are unlocked. The first scoredLevels get 100 and the rest get 0.
                // With 9, the win on level 10 completes the set. With 8, level 9 stays at 0 and
                // zone 2 stays locked.
                for (int node = 1; node <= 10; node++)
                {
                    GC.Player.UnlockLevel(1, node);
                    GC.Player.SetScore(1, node, node <= scoredLevels ? 100 : 0);
                }
                game.PlayLevel(1, 10);
                // The win is forced by setting a score of 100 and clicking LevelWin. The 5 s and 4
                // s waits cover the win screen and the load back to the menu.
                game.Do("set GameController GameController.GameScore 100", "click HUD LevelWin", "wait 5",
                    "click HUD GoToMenu", "wait 4", "set MasterAudio.PrintEvents true");
                OpenPanel(game, "ZoneMap Panel");
                // The status text is colored with its own tag (see the inline data), not the
                // shared Locked and Unlocked constants.
                Assert.Equal(status, game.Show("ZoneStatus2 TextMeshPro.text"));
                Assert.Contains(sound, game.Do("click \"ZoneMap Panel\" GoToZone2"));
            }
        }

        [Fact]
        public void PlayLevelGoesThroughLoadingIntoTheLevelAndLeavingReturnsToMenu()
        {
            using (Driver game = Menu())
            {
                EnterZoneOne(game);
                game.Do("tap Node1_1", "click \"ZoneMap Panel\" PlayLevel");
                // LevelToLoad is set at once by the click, before any wait.
                Assert.Equal("Level1_1", game.Show("GlobalController.LevelToLoad"));
                game.Do("wait 0.1");
                Assert.Equal("Loading", game.Show("Engine.ActiveScene"));
                // After the Loading scene starts, LevelToLoad is cleared, so show prints the name
                // with an empty value.
                Assert.Equal("GlobalController.LevelToLoad =", game.Do("show GlobalController.LevelToLoad").Trim());
                game.Do("wait 2.5");
                Assert.Equal("Loading", game.Show("Engine.ActiveScene"));
                // At 0.1 + 2.5 = 2.6 s the scene is still loading, with the progress bar between
                // 0.4 and 0.6 full.
                Assert.InRange(game.ShowFloat("ProgressBar UISprite.fillAmount"), 0.4f, 0.6f);
                game.Do("wait 0.6");
                // At 2.6 + 0.6 = 3.2 s the level itself is the active scene.
                Assert.Equal("Level1_1", game.Show("Engine.ActiveScene"));

                // Leaving through the HUD also passes through Loading, and by 0.1 + 3.1 s the
                // scene is back to Menu.
                game.Do("click HUD GoToMenu", "wait 0.1");
                Assert.Equal("Loading", game.Show("Engine.ActiveScene"));
                game.Do("wait 3.1");
                Assert.Equal("Menu", game.Show("Engine.ActiveScene"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void TechTreeOpensOnTheSelectedShipAndSwipesBetweenShips()
        {
            using (Driver game = Menu())
            {
                GC.Player.UnlockShip(2);
                // Ship 2 is selected in the rebuilt hangar so that the tech tree opens on it.
                game.Do("close \"MainMenu Panel\"", "open \"MainMenu Panel\"", "click R2 SetShipActive");
                OpenPanel(game, "TechTree Panel");
                // Each ship's tree is a 1000-wide page, and ship n sits at x = -(n-1)*1000. Ship 2
                // is therefore at -1000.
                Assert.Equal("(-1000.0, 0.0, 0.0)", game.Show("TreeHolder Transform.localPosition"));
                Assert.Equal("True", game.Show("R2Model GameObject.activeSelf"));

                // SwipeLeft moves one page forward: -1000 becomes -2000, showing ship 3's model
                // and hiding ship 2's. The 1.5 s wait covers the slide.
                game.Do("click \"TechTree Panel\" SwipeLeft", "wait 1.5");
                Assert.Equal("(-2000.0, 0.0, 0.0)", game.Show("TreeHolder Transform.localPosition"));
                Assert.Equal("True", game.Show("R3Model GameObject.activeSelf"));
                Assert.Equal("False", game.Show("R2Model GameObject.activeSelf"));

                // Back to ship 1, then once more: there is no ship before it.
                game.Do("click \"TechTree Panel\" SwipeRight", "wait 1.5", "click \"TechTree Panel\" SwipeRight", "wait 1.5",
                    "click \"TechTree Panel\" SwipeRight", "wait 1.5");
                // Two swipes bring the tree from -2000 to 0. The third leaves it at 0, and the
                // previous arrow is hidden on the first ship.
                Assert.Equal("(0.0, 0.0, 0.0)", game.Show("TreeHolder Transform.localPosition"));
                Assert.Equal("False", game.Show("PreviousArrow GameObject.activeSelf"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void SkillInfoShowsTheNodesSkillAndRebuildsItsRows()
        {
            using (Driver game = Menu())
            {
                // No ship is selected here, so the tree opens on ship 1.
                OpenPanel(game, "TechTree Panel");
                game.Do("click Skill1_2 ShowSkillInfo", "wait 1");
                Assert.Equal("Thrusters", game.Show("SkillName TextMeshPro.text"));
                Assert.Equal("Adds 5 speed and 20 turn speed.", game.Show("SkillDescription TextMeshProUGUI.text"));
                Assert.Equal("200", game.Show("SkillEnergy TextMeshPro.text"));
                Assert.Equal("100", game.Show("SkillExp TextMeshPro.text"));
                // Thrusters has two bonus rows, speed and turn speed. Speed is the first clone.
                Assert.Equal("2", game.Show("SkillBonusGrid Transform.childCount"));
                Assert.Equal("Speed", game.Show("SkillBonusGrid/SkillBonusPrefab(Clone) TextMeshPro.text"));
                // The requirement grid lists Energy Cells (1_1), the skill that 1_2 depends on.
                Assert.Equal("Energy Cells", game.Show("RSkillGrid/RSkillPrefab(Clone)/Name TextMeshPro.text"));

                // Showing 1_1 after 1_2 must replace the rows rather than add to them: one bonus
                // row and no requirement rows.
                game.Do("click \"TechTree Panel\" HideSkillInfo", "wait 1", "click Skill1_1 ShowSkillInfo", "wait 1");
                Assert.Equal("Energy Cells", game.Show("SkillName TextMeshPro.text"));
                Assert.Equal("1", game.Show("SkillBonusGrid Transform.childCount"));
                Assert.Equal("0", game.Show("RSkillGrid Transform.childCount"));
            }
        }

        /// <summary>Skill 1_1 costs 100 credits and 50 exp; 1_2 needs 1_1; ship 2 is locked.</summary>
        [Theory]
        [InlineData("Skill1_1", 100, 50, false, true)]
        [InlineData("Skill1_1", 99, 50, false, false)]
        [InlineData("Skill1_1", 100, 49, false, false)]
        [InlineData("Skill1_1", 5000, 5000, true, false)]
        [InlineData("Skill1_2", 5000, 5000, false, false)]
        [InlineData("Skill2_1", 5000, 5000, false, false)]
        public void SkillIsLearnedOnlyWhenAllowedAndPaidOnce(string node, int credits, int exp, bool owned, bool learns)
        {
            using (Driver game = Menu())
            {
                if (owned)
                {
                    // In the owned case, 1_1 is learned before the panel opens.
                    GC.Player.UnlockSkill(1, 1);
                }
                // Worked cases: 100/50 exactly meets the cost and learns. 99 credits or 49 exp
                // falls one short. An owned skill, a 1_2 whose prerequisite is missing, and a 2_1
                // on locked ship 2 all refuse despite 5000/5000.
                game.Do("set GlobalController.PlayerCredits " + credits, "set GlobalController.PlayerExp " + exp);
                OpenPanel(game, "TechTree Panel");
                game.Do("click " + node + " ShowSkillInfo", "wait 1");
                // The acquire button is shown exactly when learning is possible.
                Assert.Equal(learns.ToString(), game.Show("AcquireBtn GameObject.activeSelf"));

                // UnlockSkill is clicked even when the button is hidden, so the panel's own checks
                // must refuse and play Error.
                string output = game.Do("click \"TechTree Panel\" UnlockSkill");
                Assert.Contains(learns ? "audio: play SkillLearned" : "audio: play Error", output);
                // The learned button shows after a successful learn and for an already owned
                // skill.
                Assert.Equal((learns || owned).ToString(), game.Show("LearnedBtn GameObject.activeSelf"));
                // A learn costs exactly 100 and 50 here, so both balances drop to 0. Every refusal
                // leaves them untouched.
                Assert.Equal(learns ? "0" : credits.ToString(), game.Show("GlobalController.PlayerCredits"));
                Assert.Equal(learns ? "0" : exp.ToString(), game.Show("GlobalController.PlayerExp"));
            }
        }

        [Fact]
        public void LearningTheUnlockSkillShowsTheNextShipInTheHangar()
        {
            using (Driver game = Menu())
            {
                // Skills 1_1 and 1_2 are owned, and the 300 credits and 150 exp pay for 1_3, the
                // skill that unlocks ship 2.
                GC.Player.UnlockSkill(1, 1);
                GC.Player.UnlockSkill(1, 2);
                game.Do("set GlobalController.PlayerCredits 300", "set GlobalController.PlayerExp 150");
                OpenPanel(game, "TechTree Panel");
                game.Do("click Skill1_3 ShowSkillInfo", "wait 1", "click \"TechTree Panel\" UnlockSkill", "wait 0.1");
                // Learning 1_3 removes the lock marker on ship 2 in the tree straight away.
                Assert.Equal("False", game.Show("Ship2Lock GameObject.activeSelf"));

                // The hangar must show ship 2 but not ship 3, which needs its own unlock.
                game.Do("close \"TechTree Panel\"", "open \"MainMenu Panel\"");
                Assert.Equal("True", game.Show("R2 GameObject.activeSelf"));
                Assert.Equal("False", game.Show("R3 GameObject.activeSelf"));
                Assert.Empty(Engine.Errors);
            }
        }
    }
}
