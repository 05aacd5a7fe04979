/*
 * Drives whole game levels through a Driver, one fresh host per test, and checks the results as
 * text. Each test calls PlayLevel, then sends scripted commands (keys, clicks, joystick, sets,
 * waits) through Do and reads values back through Show, ShowFloat and ShowVector. It also checks
 * the sound names in MasterAudio.History and the saved JSON in PlayerPrefs. Some tests read
 * GlobalController's singleton directly, and some set player values before PlayLevel so that the
 * level starts with them. The helpers do the common steps: capture a pickup, fly into the gate,
 * reach a menu, and poll a value until it matches.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The level jobs of issue 9, driven through the host as a user plays them: flight, boost,
    /// orbit, pickups, time warp, power-up, the three mission kinds, win through the gate, fail,
    /// replay, pause and leave; plus the rules they rest on (award, pickup top-up, refused warp).
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// Menu is the localPosition of a menu on screen and MenuParked that of a menu moved 1000
        /// units up out of view, both in the text form Show returns.
        /// </summary>
        const string Menu = "(0.0, 0.0, 0.0)";
        const string MenuParked = "(0.0, 1000.0, 0.0)";

        /// <summary>
        /// Every test here ends by asserting Engine.Errors is empty, so any error logged during the
        /// run fails it.
        /// </summary>
        [Fact]
        public void FlyAndSteer_KeysAndJoystickTurnTheShip_FlightDrainsEightEnergyASecond()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                Vector3 start = game.ShowVector("Player Transform.position");
                float energy = game.ShowFloat("Player PlayerController.CurrentEnergy");

                // Holding A for 0.5 s must leave the heading between 30 and 120 degrees and carry
                // the ship more than one unit toward negative x.
                game.Do("key A down", "wait 0.5", "key A up", "wait 0.1");
                Assert.InRange(game.ShowVector("Player Transform.eulerAngles").z, 30f, 120f);
                Assert.True(game.ShowVector("Player Transform.position").x < start.x - 1f);

                // A full second of D swings the ship past its start heading into the 240 to 330
                // range, so D turns the other way.
                game.Do("key D down", "wait 1", "key D up", "wait 0.1");
                Assert.InRange(game.ShowVector("Player Transform.eulerAngles").z, 240f, 330f);

                // A joystick pushed to (-1, 0) for 1.5 s must settle the heading between 60 and
                // 120 degrees.
                game.Do("joy -1 0", "wait 1.5", "joy end");
                Assert.InRange(game.ShowVector("Player Transform.eulerAngles").z, 60f, 120f);

                // The energy was first read before 0.5 + 0.1 + 1 + 0.1 + 1.5 = 3.2 s of waiting,
                // so at 8 per second the drop is 25.6, checked to within 0.1.
                float now = game.ShowFloat("Player PlayerController.CurrentEnergy");
                Assert.InRange(now, energy - 8f * 3.2f - 0.1f, energy - 8f * 3.2f + 0.1f);
                game.Do("wait 0.1");
                // The label shows energy cast to int, which truncates: 63.9 must show as "63". The
                // extra 0.1 s gives the label time to refresh first.
                Assert.Equal(((int)game.ShowFloat("Player PlayerController.CurrentEnergy")).ToString(),
                    game.Show("EnergyLabel UILabel.text"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void Boost_RaisesSpeedAndHeat_UntilHeatAtHundredEndsIt()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // One second of boost must give a y speed near 10 and heat near 30, so heat climbs
                // by about 30 per second.
                game.Do("click HUD BoostingOn", "wait 1");
                Assert.Equal("True", game.Show("Player PlayerController.Boosting"));
                Assert.InRange(game.ShowFloat("Player PlayerController.velocity.y"), 9.5f, 10.4f);
                Assert.InRange(game.ShowFloat("Player PlayerController.CurrentHeat"), 29f, 31f);
                Assert.Contains("play EngineBoost", MasterAudio.History);

                // After 3.5 s in all, heat at 30 per second would pass 100, so boost must have
                // switched itself off with heat between 95 and 100.
                game.Do("wait 2.5");
                Assert.Equal("False", game.Show("Player PlayerController.Boosting"));
                Assert.InRange(game.ShowFloat("Player PlayerController.CurrentHeat"), 95f, 100f);
                Assert.Contains("stop EngineBoost", MasterAudio.History);
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void Orbit_LandingRingLocksShip_RechargesAndCools_WLeaves()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // Turning left for one second steers the ship toward PlanetA's landing ring, and
                // WaitFor then allows up to 3 s for the lock.
                game.Do("key A down", "wait 1", "key A up");
                WaitFor(game, "Player PlayerController.PlayerState", "OnOrbit", 3f);
                // While in orbit the ship is parented to the planet's lock-on object and the
                // camera follows the planet, not the ship.
                Assert.Equal("PlanetA", game.Show("Player PlayerController.OrbitNodeGO"));
                Assert.Equal("PlanetALockOn", game.Show("Player Transform.parent"));
                Assert.Equal("PlanetA", game.Show("\"Main Camera\" CameraController.Target"));
                Assert.Contains("play OrbitLanding", MasterAudio.History);

                // Starting from 50 and 50, one second in orbit must gain more than 10 energy and
                // shed more than 25 heat.
                game.Do("set Player PlayerController.CurrentEnergy 50", "set Player PlayerController.CurrentHeat 50",
                    "wait 1");
                Assert.True(game.ShowFloat("Player PlayerController.CurrentEnergy") > 60f);
                Assert.True(game.ShowFloat("Player PlayerController.CurrentHeat") < 25f);

                // A short tap of W leaves orbit, which unparents the ship and hands the camera
                // back to Player.
                game.Do("key W down", "wait 0.1", "key W up", "wait 0.1");
                Assert.Equal("FreeRoam", game.Show("Player PlayerController.PlayerState"));
                Assert.Equal("null", game.Show("Player Transform.parent"));
                Assert.Equal("Player", game.Show("\"Main Camera\" CameraController.Target"));
                Assert.Contains("play ChargeJump", MasterAudio.History);
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void RegularPickup_Captured_AddsEnergyScoreWithBonusPartAndRaisesModifier()
        {
            using (Driver game = new Driver())
            {
                // The bonus multiplier goes on the saved player before PlayLevel, so the level's
                // scoring starts with it.
                game.Do("wait 1", "set GlobalController.Player.BonusMultiplier 0.25");
                game.PlayLevel(1, 1);
                float energyGain;
                string printed = CapturePickup(game, out energyGain);

                // 10 x modifier 1 plus (int)(10 x 0.25).
                Assert.Contains("ScoreFlash: +12", printed);
                Assert.Equal("12", game.Show("ScoreLabel UILabel.text"));
                // One capture lifts the score modifier from 1 to 2.
                Assert.Equal("2", game.Show("GameController BonusManager.ScoreModifier"));
                Assert.Equal("1", game.Show("MissionController.EarnedPickups"));
                // +5 energy, give or take one frame of flight (and of the charge tower nearby).
                Assert.InRange(energyGain, 4.8f, 5.2f);
                Assert.Contains("play PickupRegular", MasterAudio.History);
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void PickupsWatcher_AfterCaptures_TopsFieldBackUpToPOnLevel()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // POnLevel comes straight from the selected level's regular-pickup settings and is
                // the count the field must keep.
                int onLevel = Singleton<GlobalController>.Instance.SelectedLevel.RPickup.POnLevel;
                Assert.Equal(onLevel, ActivePickups());

                // Each capture removes one live pickup, leaving the field two short of POnLevel.
                CapturePickup(game);
                CapturePickup(game);
                Assert.Equal("2", game.Show("MissionController.EarnedPickups"));

                // Within 1.5 s the watcher must respawn pickups until both the scene counter and
                // the live count are back at POnLevel.
                game.Do("wait 1.5");
                Assert.Equal(onLevel.ToString(), game.Show("GameController GameController.PickupsOnScene"));
                Assert.Equal(onLevel, ActivePickups());
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void EnergyAndWarpPickups_Touched_FlashAndRaiseEnergyAndWarpEnergy()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // Energy 40 and warp 10 are chosen so that each +25 lands below any cap and can be
                // read exactly.
                game.Do("set Player PlayerController.CurrentEnergy 40", "set Player PlayerController.CurrentWarpEnergy 10");
                // Names containing parentheses or spaces are quoted so Show reads them as one
                // object name.
                Vector3 energyPickup = game.ShowVector("\"EnergyPickup(Clone)\" Transform.position");
                Vector3 warpPickup = game.ShowVector("\"WarpEnergyPickup(Clone)\" Transform.position");

                game.PlaceShip(energyPickup.x, energyPickup.y, 0f);
                string printed = game.Do("wait 0.1");
                game.PlaceShip(warpPickup.x, warpPickup.y, 0f);
                printed += game.Do("wait 0.1");

                // Both flashes are checked in the combined output of the two 0.1 s waits.
                Assert.Contains("BonusFlash: +25 Energy", printed);
                Assert.Contains("BonusFlash: +25 Warp Energy", printed);
                // 40 + 25 = 65, less 0.2 s of flight at 8 per second (1.6), gives about 63.4,
                // inside 63 to 64.
                Assert.InRange(game.ShowFloat("Player PlayerController.CurrentEnergy"), 63f, 64f);
                // Warp energy does not drain outside time warp, so 10 + 25 stays exactly 35.
                Assert.Equal("35", game.Show("Player PlayerController.CurrentWarpEnergy"));
                Assert.Equal("35", game.Show("WarpEnergyLabel UILabel.text"));
                Assert.Equal("1", game.Show("GameController GameController.EarnedEnergyPickups"));
                Assert.Equal("1", game.Show("GameController GameController.EarnedWarpEnergyPickups"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void TimeWarp_KeyZSlowsTimeAndDrainsWarp_UntilReleasedOrEmpty()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // Holding Z for two seconds must enter time warp and slow time below 0.15.
                game.Do("key Z down", "wait 2");
                Assert.Equal("True", game.Show("Player PlayerController.TimeWarpMode"));
                Assert.True(game.ShowFloat("Time.timeScale") < 0.15f);
                // 10 % of the 50 maximum per real second.
                float warp = game.ShowFloat("Player PlayerController.CurrentWarpEnergy");
                // With the stated rate, 39 to 41 is a start of 50 less 10 over two real seconds.
                Assert.InRange(warp, 39f, 41f);
                Assert.Contains("play SloMo", MasterAudio.History);

                // After release, time returns to near full speed within two seconds, and warp
                // energy may fall by at most 0.5 more.
                game.Do("key Z up", "wait 2");
                Assert.Equal("False", game.Show("Player PlayerController.TimeWarpMode"));
                Assert.True(game.ShowFloat("Time.timeScale") > 0.95f);
                Assert.InRange(game.ShowFloat("Player PlayerController.CurrentWarpEnergy"), warp - 0.5f, warp);

                // Warp 3 at 5 per second runs out in about 0.6 s. By 1.5 s the mode must have
                // ended by itself, with the value stopped at exactly 0 rather than negative.
                game.Do("set Player PlayerController.CurrentWarpEnergy 3", "click HUD TimewarpOn", "wait 1.5");
                Assert.Equal("False", game.Show("Player PlayerController.TimeWarpMode"));
                Assert.Equal("0", game.Show("Player PlayerController.CurrentWarpEnergy"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void TimeWarp_WithNoWarpEnergy_PlaysErrorAndDoesNotStart()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // With no warp energy, pressing Z must play the Error sound, leave time scale at
                // exactly 1 and never play SloMo.
                game.Do("set Player PlayerController.CurrentWarpEnergy 0", "key Z down", "wait 0.5");
                Assert.Equal("False", game.Show("Player PlayerController.TimeWarpMode"));
                Assert.Equal("1", game.Show("Time.timeScale"));
                Assert.Contains("play Error", MasterAudio.History);
                Assert.DoesNotContain("play SloMo", MasterAudio.History);
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void PowerUp_RestoresAQuarter_CountsDownAndSaves_ButtonHidesAtZero()
        {
            using (Driver game = new Driver())
            {
                // Two power-ups are stored before the level loads, so the HUD button must start
                // visible with the count "2".
                game.Do("wait 1", "set GlobalController.PowerUps 2");
                game.PlayLevel(1, 1);
                Assert.Equal("True", game.Show("PowerupButton GameObject.activeSelf"));
                Assert.Equal("2", game.Show("PowerupNR UILabel.text"));

                // A power-up restores a quarter of each maximum: 50 + 25 = 75 energy and 10 + 12.5
                // = 22.5 warp, with a 50 warp maximum.
                game.Do("set Player PlayerController.CurrentEnergy 50", "set Player PlayerController.CurrentWarpEnergy 10",
                    "click GameController UsePowerup");
                Assert.Equal("75", game.Show("Player PlayerController.CurrentEnergy"));
                Assert.Equal("22.5", game.Show("Player PlayerController.CurrentWarpEnergy"));
                Assert.Equal("1", game.Show("GlobalController.PowerUps"));
                Assert.Equal("1", game.Show("PowerupNR UILabel.text"));
                // The count is saved at once as JSON under the "Player" key of PlayerPrefs.
                Assert.Contains("\"_PowerUps\":1", PlayerPrefs.GetString("Player"));
                Assert.Contains("play PowerUp", MasterAudio.History);

                // 90 + 25 is capped at 100. Using the last power-up hides the button and saves a
                // count of 0.
                game.Do("set Player PlayerController.CurrentEnergy 90", "click GameController UsePowerup");
                Assert.Equal("100", game.Show("Player PlayerController.CurrentEnergy"));
                Assert.Equal("0", game.Show("GlobalController.PowerUps"));
                Assert.Equal("False", game.Show("PowerupButton GameObject.activeSelf"));
                Assert.Contains("\"_PowerUps\":0", PlayerPrefs.GetString("Player"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void Mission_PGoalOnly_CompletesAtTheGoalAndShowsTheGate()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // Level 1-1 has only a pickup goal, so no timer is shown.
                Assert.Equal("False", game.Show("Timer GameObject.activeSelf"));
                // Four pickups must not complete it; the next capture makes five and completes the
                // mission.
                game.Do("set MissionController MissionController.EarnedPickups 4", "wait 0.1");
                Assert.Equal("False", game.Show("MissionController.GameComplete"));

                string printed = CapturePickup(game);
                Assert.Contains("IntroFlash: Mission Complete", printed);
                Assert.Equal("True", game.Show("MissionController.GameComplete"));
                Assert.Equal("1", game.Show("MissionController.LevelProgress"));
                // Completing the mission turns on the gate's OnOff object, which is what lets
                // FlyIntoGate end in OnGate.
                Assert.Equal("True", game.Show("SpaceGate SpaceGate.OnOff.activeSelf"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void Mission_PTimeOnly_TimerCountsDownAsFlooredMinutesSeconds_CompletesAtZero()
        {
            using (Driver game = new Driver())
            {
                // Level 1-2 is unlocked by hand first so PlayLevel can open it. It is the
                // time-only mission and shows the timer.
                Singleton<GlobalController>.Instance.Player.UnlockLevel(1, 2);
                game.PlayLevel(1, 2);
                Assert.Equal("True", game.Show("Timer GameObject.activeSelf"));

                // 61 - 1.4 = 59.6 s left.
                game.Do("set MissionController MissionController.TimeLeft 61", "wait 1.4");
                // 59.6 s left floors to 0 minutes 59 seconds, shown as "00:59".
                Assert.Equal("00:59", game.Show("TimerLabel UILabel.text"));
                // 125.5 - 0.1 = 125.4 s floors to 2 minutes 5 seconds, "02:05".
                game.Do("set MissionController MissionController.TimeLeft 125.5", "wait 0.1");
                Assert.Equal("02:05", game.Show("TimerLabel UILabel.text"));
                Assert.Equal("False", game.Show("MissionController.GameComplete"));

                // One second left and a 1.1 s wait runs the clock out. The label must stop at
                // "00:00", and the ship survives because this mission has no pickup goal.
                string printed = game.Do("set MissionController MissionController.TimeLeft 1", "wait 1.1");
                Assert.Equal("00:00", game.Show("TimerLabel UILabel.text"));
                Assert.Contains("IntroFlash: Mission Complete", printed);
                Assert.Equal("True", game.Show("MissionController.GameComplete"));
                Assert.Equal("FreeRoam", game.Show("Player PlayerController.PlayerState"));
                Assert.Empty(Engine.Errors);
            }
        }

        /// <summary>
        /// Level 1-3 needs ten pickups before its time runs out: with 9 it fails and the ship dies,
        /// while with 10 it completes at zero time.
        /// </summary>
        [Theory]
        [InlineData(9, "Out of time \n Mission Failed", "Dead", "False")]
        [InlineData(10, "Mission Complete", "FreeRoam", "True")]
        public void Mission_GoalAndTime_FailsAtZeroUnlessGoalReached(int earned, string alert, string state, string complete)
        {
            using (Driver game = new Driver())
            {
                Singleton<GlobalController>.Instance.Player.UnlockLevel(1, 3);
                game.PlayLevel(1, 3);
                // Both values are set directly, then 1.2 s lets the one second run out.
                string printed = game.Do("set MissionController MissionController.EarnedPickups " + earned,
                    "set MissionController MissionController.TimeLeft 1", "wait 1.2");
                Assert.Contains("IntroFlash: " + alert, printed);
                Assert.Equal(state, game.Show("Player PlayerController.PlayerState"));
                Assert.Equal(complete, game.Show("MissionController.GameComplete"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void Win_FlyingIntoTheGate_ShowsTheAwardThatIsSavedWithBestScoreAndUnlock()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                LevelNode level = Singleton<GlobalController>.Instance.SelectedLevel;
                // Four earned plus one capture reaches the five-pickup goal, which completes the
                // mission and opens the gate.
                game.Do("set MissionController MissionController.EarnedPickups 4");
                CapturePickup(game);
                // The score is read before the gate so the award screen can be checked against it.
                string score = game.Show("ScoreLabel UILabel.text");
                FlyIntoGate(game);

                // New high score with BonusMultiplier 0: the base credits and exp.
                Assert.Equal("NEW HIGH SCORE", game.Show("ScoreTitle TextMeshPro.text"));
                Assert.Equal(score, game.Show("ScoreNr TextMeshPro.text"));
                Assert.Equal(level.Credits.ToString(), game.Show("CreditsNr TextMeshPro.text"));
                Assert.Equal(level.Exp.ToString(), game.Show("ExpNr TextMeshPro.text"));
                // The host starts with no credits or experience, so the totals equal this one
                // award.
                Assert.Equal(level.Credits.ToString(), game.Show("GlobalController.PlayerCredits"));
                Assert.Equal(level.Exp.ToString(), game.Show("GlobalController.PlayerExp"));

                // Five more seconds must bring up the win menu and pause the game.
                game.Do("wait 5");
                Assert.Equal("Paused", game.Show("GameController GameController.GameState"));
                Assert.Equal(Menu, game.Show("LevelWinMenu Transform.localPosition"));
                Assert.Empty(Engine.Errors);

                // A second host opened on the first one's prefs file reloads the saved player. It
                // shows the award, best score and unlock outlived the session, with only 1-2
                // unlocked and not 1-3.
                using (Driver again = new Driver(game.PrefsPath))
                {
                    Player player = Singleton<GlobalController>.Instance.Player;
                    Assert.Equal(level.Credits.ToString(), again.Show("GlobalController.PlayerCredits"));
                    Assert.Equal(level.Exp.ToString(), again.Show("GlobalController.PlayerExp"));
                    Assert.Equal(int.Parse(score), player.GetLevelBestScore(1, 1));
                    Assert.True(player.IsLevelUnlocked(1, 2));
                    Assert.False(player.IsLevelUnlocked(1, 3));
                }
            }
        }

        [Fact]
        public void Win_RepeatWithoutNewHighScore_AwardsHalfOfBasePlusBonusRoundedUp()
        {
            using (Driver game = new Driver())
            {
                game.Do("wait 1", "set GlobalController.Player.BonusMultiplier 0.25");
                game.PlayLevel(1, 1);
                game.Do("set MissionController MissionController.EarnedPickups 4");
                CapturePickup(game);
                FlyIntoGate(game);
                // 120 + ceil(30) credits, 60 + ceil(15) exp.
                Assert.Equal("NEW HIGH SCORE", game.Show("ScoreTitle TextMeshPro.text"));
                // This first win is a new high score: 120 + ceil(120 × 0.25 = 30) = 150 credits
                // and 60 + 15 = 75 experience.
                Assert.Equal("150", game.Show("CreditsNr TextMeshPro.text"));
                Assert.Equal("75", game.Show("ExpNr TextMeshPro.text"));

                // The wait lets the win menu come up, and 1.2 s after Replay the round is playing
                // again. Setting five pickups completes the mission without a capture, so this run
                // scores 0.
                game.Do("wait 5", "click HUD LevelWinReplay", "wait 1.2",
                    "set MissionController MissionController.EarnedPickups 5");
                FlyIntoGate(game);
                // ceil((120 + 30) / 2) credits, ceil((60 + 15) / 2) = ceil(37.5) exp.
                Assert.Equal("SCORE", game.Show("ScoreTitle TextMeshPro.text"));
                // A score of 0 does not beat 12, so half of the full award is given, rounded up:
                // 150 / 2 = 75 credits and 75 / 2 = 37.5, which becomes 38.
                Assert.Equal("75", game.Show("CreditsNr TextMeshPro.text"));
                Assert.Equal("38", game.Show("ExpNr TextMeshPro.text"));
                // The totals add both wins: 150 + 75 = 225 credits and 75 + 38 = 113 experience.
                Assert.Equal("225", game.Show("GlobalController.PlayerCredits"));
                Assert.Equal("113", game.Show("GlobalController.PlayerExp"));
                // The best score stays at the first run's 12, that is 10 plus int(2.5).
                Assert.Equal(12, Singleton<GlobalController>.Instance.Player.GetLevelBestScore(1, 1));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void Gate_BeforeMissionComplete_LetsTheShipFlyThrough()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // Starting from (0, 0) heading north, the ship passes y = 12 within two seconds.
                // With the mission not complete, the gate neither catches it nor ends the round.
                game.PlaceShip(0f, 0f, 0f);
                game.Do("wait 2");
                Assert.Equal("FreeRoam", game.Show("Player PlayerController.PlayerState"));
                Assert.True(game.ShowVector("Player Transform.position").y > 12f);
                Assert.Equal("Playing", game.Show("GameController GameController.GameState"));
                Assert.Equal("0", game.Show("GlobalController.PlayerCredits"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Theory]
        [InlineData("sun")]
        [InlineData("energy")]
        public void Fail_SunOrNoEnergy_ShowsFailMenuAndAwardsNothing(string cause)
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // A completed mission, so a wrong award would show.
                game.Do("set MissionController MissionController.EarnedPickups 5", "wait 0.1");
                // The sun case sets the ship at (-26, -32) heading 180, and the energy case leaves
                // 1 energy, which at 8 per second runs out in about 0.125 s.
                if (cause == "sun")
                    game.PlaceShip(-26f, -32f, 180f);
                else
                    game.Do("set Player PlayerController.CurrentEnergy 1");
                game.Do("wait 1.2");
                Assert.Equal("Dead", game.Show("Player PlayerController.PlayerState"));
                // Energy above 50 after the sun death shows the ship died from the sun and not
                // from draining.
                if (cause == "sun")
                    Assert.True(game.ShowFloat("Player PlayerController.CurrentEnergy") > 50f);

                // Four more seconds bring up the fail menu while the win menu stays parked. No
                // credits, experience, best score or unlock may be given.
                game.Do("wait 4");
                Assert.Equal("Paused", game.Show("GameController GameController.GameState"));
                Assert.Equal(Menu, game.Show("LevelFailedMenu Transform.localPosition"));
                Assert.Equal(MenuParked, game.Show("LevelWinMenu Transform.localPosition"));
                Assert.Contains("play FailScreen", MasterAudio.History);
                Assert.Equal("0", game.Show("GlobalController.PlayerCredits"));
                Assert.Equal("0", game.Show("GlobalController.PlayerExp"));
                Player player = Singleton<GlobalController>.Instance.Player;
                Assert.Equal(0, player.GetLevelBestScore(1, 1));
                Assert.False(player.IsLevelUnlocked(1, 2));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void Pause_StopsTime_UnpauseResumesIt()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // 1.5 s gives the pause menu time to slide in. Time scale must then read exactly
                // 0, and the ship must not move during a further second.
                game.Do("click HUD PauseGame", "wait 1.5");
                Assert.Equal("0", game.Show("Time.timeScale"));
                Assert.Equal("Paused", game.Show("GameController GameController.GameState"));
                Assert.Equal(Menu, game.Show("PauseMenu Transform.localPosition"));
                string position = game.Show("Player Transform.position");
                game.Do("wait 1");
                Assert.Equal(position, game.Show("Player Transform.position"));

                // A second tap while the menu slides out is ignored.
                game.Do("click HUD UnpauseGame", "wait 0.1", "click HUD UnpauseGame", "wait 1.2");
                // After 1.3 s the game is running again, the menu is parked, and half a second
                // later the ship has moved.
                Assert.Equal("1", game.Show("Time.timeScale"));
                Assert.Equal("Playing", game.Show("GameController GameController.GameState"));
                Assert.Equal(MenuParked, game.Show("PauseMenu Transform.localPosition"));
                game.Do("wait 0.5");
                Assert.NotEqual(position, game.Show("Player Transform.position"));

                // So is a tap while the menu slides in: the next pause still brings it on screen.
                game.Do("click HUD PauseGame", "wait 0.7", "click HUD UnpauseGame", "wait 1");
                Assert.Equal(Menu, game.Show("PauseMenu Transform.localPosition"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Theory]
        [InlineData("pause", "MenuReplay", "PauseMenu")]
        [InlineData("fail", "LevelFailReplay", "LevelFailedMenu")]
        [InlineData("win", "LevelWinReplay", "LevelWinMenu")]
        public void Replay_FromEachMenu_RestartsTheRound(string menu, string replay, string menuObject)
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // A score of 40 and energy of 60 differ from the start values, so the replay reset
                // can be seen.
                game.Do("set GameController GameController.GameScore 40", "set Player PlayerController.CurrentEnergy 60");
                // Fire held through the death: the replayed ship does not fire on its own.
                game.Do("key Space down");
                // The Space key is still held while the menu is reached.
                ReachMenu(game, menu);
                Assert.Equal(Menu, game.Show(menuObject + " Transform.localPosition"));
                // The history length is recorded here so that only sounds played after Replay are
                // checked for the laser.
                int mark = MasterAudio.History.Count;

                // Right after the click, score, score label, energy, state and mission flag must
                // already be reset. The ship must stand at one of SpawnPoint1 to SpawnPoint3.
                game.Do("click HUD " + replay);
                Assert.Equal("0", game.Show("GameController GameController.GameScore"));
                Assert.Equal("0", game.Show("ScoreLabel UILabel.text"));
                Assert.Equal(game.Show("Player PlayerController.MaxEnergy"), game.Show("Player PlayerController.CurrentEnergy"));
                string position = game.Show("Player Transform.position");
                Assert.Contains(position, new[] { 1, 2, 3 }.Select(i => game.Show("SpawnPoint" + i + " Transform.position")));
                Assert.Equal("FreeRoam", game.Show("Player PlayerController.PlayerState"));
                Assert.Equal("False", game.Show("MissionController.GameComplete"));

                // After 1.2 s the round must be running at full time scale with the menu parked.
                // No NaN may show in position or energy, and the energy label must not read 0.
                game.Do("wait 1.2");
                Assert.Equal("Playing", game.Show("GameController GameController.GameState"));
                Assert.Equal("1", game.Show("Time.timeScale"));
                Assert.Equal(MenuParked, game.Show(menuObject + " Transform.localPosition"));
                Assert.DoesNotContain("NaN", game.Show("Player Transform.position"));
                Assert.DoesNotContain("NaN", game.Show("Player PlayerController.CurrentEnergy"));
                Assert.NotEqual("0", game.Show("EnergyLabel UILabel.text"));
                Assert.DoesNotContain("play HumanLaser", MasterAudio.History.Skip(mark));
                Assert.Empty(Engine.Errors);
            }
        }

        [Theory]
        [InlineData("pause")]
        [InlineData("fail")]
        [InlineData("win")]
        public void GoToMenu_FromEachMenu_ReachesMenuThroughLoading(string menu)
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                ReachMenu(game, menu);
                // From any of the three menus, GoToMenu passes through the Loading scene within a
                // second and reaches Menu within five more. Time scale is back at 1 even after a
                // pause.
                game.Do("click HUD GoToMenu", "wait 1");
                Assert.Equal("Loading", game.Show("Engine.ActiveScene"));
                game.Do("wait 5");
                Assert.Equal("Menu", game.Show("Engine.ActiveScene"));
                Assert.Equal("1", game.Show("Time.timeScale"));
                Assert.Empty(Engine.Errors);
            }
        }

        // ---- helpers ----



        static string CapturePickup(Driver game)
        {
            // Returns only the printed text and drops the energy gain.
            float energyGain;
            return CapturePickup(game, out energyGain);
        }

        /// <summary>
        /// Puts the ship just below a live regular pickup, heading north, and runs frame by frame until
        /// it is caught, then 0.1 s more; energyGain is the energy change in the frame of the catch.
        /// </summary>
        static string CapturePickup(Driver game, out float energyGain)
        {
            // The earned count is kept as text, and the loop ends as soon as the shown text
            // differs from it.
            string earned = game.Show("MissionController.EarnedPickups");
            // Show resolves the quoted name to a single object, and that object's position is
            // used.
            Vector3 pickup = game.ShowVector("\"Pickup(Clone)\" Transform.position");
            // Starting 1.2 units below with heading 0, the ship flies north into the pickup.
            game.PlaceShip(pickup.x, pickup.y - 1.2f, 0f);
            string printed = "";
            float before = 0f;
            // At most 60 frames of 0.016 s, about 0.96 s, are allowed before the capture must have
            // happened.
            for (int frame = 0; frame < 60 && game.Show("MissionController.EarnedPickups") == earned; frame++)
            {
                // Energy is read before each frame, so after the loop 'before' holds the value
                // from just before the catching frame.
                before = game.ShowFloat("Player PlayerController.CurrentEnergy");
                printed += game.Do("wait 0.016");
            }
            Assert.NotEqual(earned, game.Show("MissionController.EarnedPickups"));
            energyGain = game.ShowFloat("Player PlayerController.CurrentEnergy") - before;
            // The extra 0.1 s lets any flash printed after the catch reach the returned text.
            return printed + game.Do("wait 0.1");
        }

        /// <summary>Flies the ship into the gate at (0, 12) from 12 units south.</summary>
        static void FlyIntoGate(Driver game)
        {
            // The ship only stops in the gate once the mission is complete, so callers must
            // complete it first. The Gate_BeforeMissionComplete test shows it flies through
            // otherwise.
            game.PlaceShip(0f, 0f, 0f);
            game.Do("wait 1.5");
            Assert.Equal("OnGate", game.Show("Player PlayerController.PlayerState"));
        }

        /// <summary>
        /// Pause waits 1.5 s for the menu to slide in. Fail leaves 1 energy so the ship dies, then
        /// waits 5 s. Win completes the mission, flies into the gate and waits 5 s for the win
        /// menu.
        /// </summary>
        static void ReachMenu(Driver game, string menu)
        {
            if (menu == "pause")
            {
                game.Do("click HUD PauseGame", "wait 1.5");
            }
            else if (menu == "fail")
            {
                game.Do("set Player PlayerController.CurrentEnergy 1", "wait 5");
            }
            else
            {
                game.Do("set MissionController MissionController.EarnedPickups 5", "wait 0.1");
                FlyIntoGate(game);
                game.Do("wait 5");
            }
        }

        /// <summary>
        /// Polls in 0.1 s steps, so 3 s allows about 30 checks, and stops early once the value
        /// matches. The final assert makes a timeout fail with the expected and shown values.
        /// </summary>
        static void WaitFor(Driver game, string target, string value, float seconds)
        {
            for (float t = 0f; t < seconds && game.Show(target) != value; t += 0.1f)
                game.Do("wait 0.1");
            Assert.Equal(value, game.Show(target));
        }

        static int ActivePickups()
        {
            // Counts objects that are active in the hierarchy and carry a Pickup component.
            return Engine.AllObjects.Count(go => go.activeInHierarchy && go.GetComponent<Pickup>() != null);
        }
    }
}
