/*
 * Checks level start and HUD behaviour through Driver sessions, reading values with show and
 * comparing them with positions, colours, states and the sound history. A menu counts as shown or
 * hidden when its Transform.localPosition text equals one of two constants. Colour alphas are
 * parsed from the shown RGBA text. Several tests open a second Driver on the same prefs path to
 * confirm that a saved flag reaches a new session. Most tests use PlayLevel to reach Playing; the
 * intro, tutorial and colour tests use EnterLevel to stop before that.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Level start and HUD jobs: the intro and mission objectives, the tutorial and the weapon
    /// tutorial, the HUD labels, bars, arrows, banners and mutes, the camera and TestAnimColor.
    /// </summary>
    public class HudTests
    {
        /// <summary>
        /// A hidden menu's local position, compared as exact printed text.
        /// </summary>
        const string Hidden = "(0.0, 1000.0, 0.0)";
        /// <summary>
        /// A menu shown in place sits at the origin of its parent.
        /// </summary>
        const string OnScreen = "(0.0, 0.0, 0.0)";

        [Fact]
        public void IntroShowsObjectivesThenWarpsInAndTurnsPlaying()
        {
            using (Driver game = new Driver())
            {
                game.Do("wait 1");
                // Unlocking 1_2 on the player data lets EnterLevel tap that node without playing
                // 1_1 first.
                Singleton<GlobalController>.Instance.Player.UnlockLevel(1, 2);
                game.EnterLevel(1, 2);
                Assert.Equal(OnScreen, game.Show("MissionObjectivesMenu Transform.localPosition"));
                Assert.Equal(game.Show("GlobalController.SelectedLevel.Mission.Description"), game.Show("MissionText TextMeshProUGUI.text"));
                Assert.Equal("Tutorial", game.Show("GameController GameController.GameState"));
                // Before the warp the ship waits at y = -520, far below the play area.
                Assert.Equal("(0.0, -520.0, 0.0)", game.Show("Player Transform.position"));
                Assert.Equal("0", game.Show("WindowsPanel UIPanel.alpha"));

                string warp = game.Do("click HUD HideMissionObjectives", "wait 2");
                Assert.Equal("Intro", game.Show("GameController GameController.GameState"));
                Assert.Equal(Hidden, game.Show("MissionObjectivesMenu Transform.localPosition"));
                Assert.Equal("True", game.Show("WarpIn GameObject.activeSelf"));
                // Two seconds into the warp the ship has left -520 but not yet reached its arrival
                // point.
                Assert.InRange(game.ShowVector("Player Transform.position").y, -519f, -118f);

                // The warp output is joined to the arrival output, so the IntroFlash line is found
                // whichever wait printed it.
                string arrival = warp + game.Do("wait 4");
                Assert.Contains("IntroFlash: " + game.Show("GlobalController.SelectedLevel.NodeName") + " System", arrival);
                Assert.Equal("Playing", game.Show("GameController GameController.GameState"));
                Assert.Equal("1", game.Show("WindowsPanel UIPanel.alpha"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void TutorialWalksTheStepsAndDisableSavesItThenOffersReplay()
        {
            using (Driver game = new Driver())
            {
                game.EnterLevel(1, 1);
                Assert.Equal("True", game.Show("State1 GameObject.activeSelf"));
                Assert.Equal("1", game.Show("State1 UISprite.alpha"));
                // Each step checks that the previous state was hidden and the new one shown fully
                // opaque.
                string previous = "State1";
                foreach (string step in new[] { "2", "3", "4", "5", "6", "6_1", "7", "8", "9", "10" })
                {
                    // 2.5 s lets the state's fade finish, so its alpha reads exactly 1.
                    game.Do("click TutorialManager GoToState" + step, "wait 2.5");
                    Assert.Equal("False", game.Show(previous + " GameObject.activeSelf"));
                    Assert.Equal("True", game.Show("State" + step + " GameObject.activeSelf"));
                    Assert.Equal("1", game.Show("State" + step + " UISprite.alpha"));
                    previous = "State" + step;
                }
                Assert.Equal(Hidden, game.Show("MissionObjectivesMenu Transform.localPosition"));

                // Disabling after the last step unlocks the achievement and hides the tutorial.
                string printed = game.Do("click TutorialManager DisableTutorial", "wait 3");
                Assert.Contains("Play Games: achievement achievement_spaceman unlocked", printed);
                Assert.Equal("[achievement_spaceman]", game.Show("GooglePlayManager.UnlockedAchievements"));
                Assert.Equal("False", game.Show("TutorialRoot GameObject.activeSelf"));
                Assert.Equal(OnScreen, game.Show("MissionObjectivesMenu Transform.localPosition"));
                Assert.Empty(Engine.Errors);

                // Started again in the same level, it shows step 1 once more.
                game.Do("click HUD StartTutorial", "wait 2");
                Assert.Equal("True", game.Show("State1 GameObject.activeSelf"));
                Assert.Equal("1", game.Show("State1 UISprite.alpha"));

                // Played again in a new session: the flag came from the save, the replay is offered.
                using (Driver again = new Driver(game.PrefsPath))
                {
                    again.Do("wait 1");
                    Assert.Equal("True", again.Show("GlobalController.Player.IsTutorialCompleted"));
                    again.EnterLevel(1, 1);
                    Assert.Equal("False", again.Show("TutorialRoot GameObject.activeSelf"));
                    // With the flag already saved, the level offers the tutorial through
                    // SelectTutorialMenu instead of starting it.
                    Assert.Equal(OnScreen, again.Show("SelectTutorialMenu Transform.localPosition"));
                    again.Do("click HUD StartTutorial", "wait 2");
                    Assert.Equal(Hidden, again.Show("SelectTutorialMenu Transform.localPosition"));
                    Assert.Equal("True", again.Show("State1 GameObject.activeSelf"));
                    Assert.Equal("1", again.Show("State1 UISprite.alpha"));
                }
            }
        }

        [Fact]
        public void DisableTutorialBeforeTheLastStepSavesNothing()
        {
            using (Driver game = new Driver())
            {
                game.EnterLevel(1, 1);
                // Disabling at step 1 leaves the flag false, and the tutorial and its first state
                // stay up.
                game.Do("click TutorialManager DisableTutorial", "wait 3");
                Assert.Equal("False", game.Show("GlobalController.Player.IsTutorialCompleted"));
                Assert.Equal("True", game.Show("TutorialRoot GameObject.activeSelf"));
                Assert.Equal("True", game.Show("State1 GameObject.activeSelf"));
                Assert.Equal(Hidden, game.Show("MissionObjectivesMenu Transform.localPosition"));
            }
        }

        [Fact]
        public void WeaponTutorialRunsUntilDisableSavesIt()
        {
            using (Driver game = new Driver())
            {
                game.Do("wait 1");
                Singleton<GlobalController>.Instance.Player.UnlockLevel(1, 8);
                Singleton<GlobalController>.Instance.Player.UnlockLevel(1, 10);
                // Saving makes both unlocks reach the prefs file, so the second session on this
                // path can enter 1_10.
                Singleton<GlobalController>.Instance.SaveState();
                // Level 1_8 opens on weapon step State11 rather than on State1.
                game.EnterLevel(1, 8);
                Assert.Equal("True", game.Show("State11 GameObject.activeSelf"));
                Assert.Equal("1", game.Show("State11 UISprite.alpha"));
                Assert.Equal("False", game.Show("State1 GameObject.activeSelf"));
                Assert.Equal(Hidden, game.Show("MissionObjectivesMenu Transform.localPosition"));

                game.Do("click TutorialManager DisableTutorial", "wait 3");
                Assert.Equal("False", game.Show("TutorialRoot GameObject.activeSelf"));
                Assert.Equal(OnScreen, game.Show("MissionObjectivesMenu Transform.localPosition"));
                Assert.Equal("True", game.Show("GlobalController.Player.IsWeaponIntroCompleted"));

                using (Driver again = new Driver(game.PrefsPath))
                {
                    again.Do("wait 1");
                    Assert.Equal("True", again.Show("GlobalController.Player.IsWeaponIntroCompleted"));
                    // Level 1_10 is entered in the new session to check that the saved flag skips
                    // State11 there too.
                    again.EnterLevel(1, 10);
                    Assert.Equal("False", again.Show("State11 GameObject.activeSelf"));
                    Assert.Equal(OnScreen, again.Show("MissionObjectivesMenu Transform.localPosition"));
                }
            }
        }

        [Fact]
        public void HudLabelsAndBarsFollowThePlayer()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // The HUD updates before the ship in a frame, so the label is one frame's drain behind.
                float energy = game.ShowFloat("Player PlayerController.CurrentEnergy");
                Assert.InRange(game.ShowFloat("EnergyLabel UILabel.text"), energy - 1f, energy + 1f);
                // HUD energy is a fraction of 100: energy 67 reads 0.67, to 2 decimals.
                Assert.Equal(energy / 100f, game.ShowFloat("HUD HUDController.PlayerEnergy"), 2);
                // The warp label shows only the integer part of the warp energy.
                Assert.Equal(((int)game.ShowFloat("Player PlayerController.CurrentWarpEnergy")).ToString(), game.Show("WarpEnergyLabel UILabel.text"));
                Assert.Equal(game.ShowFloat("Player PlayerController.WarpEnergyPercentage"), game.ShowFloat("HUD HUDController.PlayerWarpEnergy"), 3);
                Assert.InRange(game.ShowFloat("HUD HUDController.PlayerSpeed"), 0.1f, 1f);

                game.Do("set MissionController MissionController.EarnedPickups 1", "wait 1");
                // After 1 s the label sits 7 to 9 below the earlier energy, about 8.
                Assert.InRange(game.ShowFloat("EnergyLabel UILabel.text"), energy - 9f, energy - 7f);
                // One earned pickup reads 0.2, one fifth of the five that complete the mission in
                // other tests.
                Assert.Equal(0.2f, game.ShowFloat("HUD HUDController.LevelProgress"), 3);
            }
        }

        [Fact]
        public void PlanetArrowPointsToNearestPlanetAndFadesWhenOneIsClose()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // At (0, -20) the nearest planet, PlanetA, lies 24 units due west.
                Assert.InRange(Alpha(game.Show("PlanetIndicator UISprite.color")), 0.95f, 1f);
                // Pointing west means a z angle near 90, since +90 about z turns +y to -x.
                Assert.InRange(game.ShowVector("PlanetIndicator Transform.localEulerAngles").z, 85f, 95f);

                // Pushing left for 0.7 s and then releasing leaves the ship roaming within 20
                // units of PlanetA at (-24, -20), where the arrow's alpha must fade to near 0.
                game.Do("joy -1 0", "wait 0.7", "joy end", "wait 1");
                Assert.Equal("FreeRoam", game.Show("Player PlayerController.PlayerState"));
                Assert.True(Vector3.Distance(game.ShowVector("Player Transform.position"), new Vector3(-24f, -20f, 0f)) < 20f);
                Assert.InRange(Alpha(game.Show("PlanetIndicator UISprite.color")), 0f, 0.1f);
            }
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void ExitArrowAndBannerShowOnceMissionIsComplete(bool flyAwayFromGate, bool arrowShown)
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                if (flyAwayFromGate)
                    game.Do("joy 0 -1", "wait 1", "joy end", "wait 1");
                // Before completion, both the exit arrow and the complete text are fully
                // transparent.
                Assert.Equal(0f, Alpha(game.Show("ExitIndicator UISprite.color")));
                Assert.Equal(0f, Alpha(game.Show("MissionCompleteText UILabel.color")));

                Assert.Contains("IntroFlash: Mission Complete", game.Do("set MissionController MissionController.EarnedPickups 5", "wait 1.5"));
                Assert.True(Alpha(game.Show("MissionCompleteText UILabel.color")) > 0.1f);
                float exitAlpha = Alpha(game.Show("ExitIndicator UISprite.color"));
                if (arrowShown)
                {
                    Assert.True(exitAlpha > 0.5f, "exit arrow alpha " + exitAlpha);
                    // The gate at (0, 12) is about north of the ship, so the arrow points up.
                    float z = game.ShowVector("ExitIndicator Transform.localEulerAngles").z;
                    // The window wraps through 0, accepting 340 to 360 and 0 to 20 degrees.
                    Assert.True(z > 340f || z < 20f, "exit arrow angle " + z);
                }
                else
                {
                    // Within 31 units of the gate the arrow fades out.
                    Assert.True(exitAlpha < 0.01f, "exit arrow alpha " + exitAlpha);
                }
            }
        }

        [Fact]
        public void EnergyWarningShowsUnderThirtyPercentAndStopsAbove()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                Assert.Equal(0f, Alpha(game.Show("EnergyWarningText UILabel.color")));
                // Clearing the history limits the alarm checks to sounds after this point.
                MasterAudio.History.Clear();
                // Energy 29 is 0.29 of 100, under the 0.3 threshold; 32 in the next step is above
                // it.
                game.Do("set Player PlayerController.CurrentEnergy 29", "wait 0.3");
                Assert.True(Alpha(game.Show("EnergyWarningText UILabel.color")) > 0.1f);
                Assert.True(Alpha(game.Show("EnergyWarningUpBg UISprite.color")) > 0.1f);
                Assert.Contains("play EnergyAlarm", MasterAudio.History);

                game.Do("set Player PlayerController.CurrentEnergy 32", "wait 0.1");
                Assert.Equal(0f, Alpha(game.Show("EnergyWarningText UILabel.color")));
                Assert.Contains("stop EnergyAlarm", MasterAudio.History);

                // On the gate, low energy and the complete mission start neither banner again.
                game.Do("set MissionController MissionController.EarnedPickups 5", "wait 0.1",
                    "set Player PlayerController.CurrentEnergy 25");
                game.PlaceShip(0f, 0f, 0f);
                game.Do("wait 1.5");
                Assert.Equal("OnGate", game.Show("Player PlayerController.PlayerState"));
                int mark = MasterAudio.History.Count;
                // Two frames of 0.016 s each; AnimStarted must stay false on both.
                for (int frame = 0; frame < 2; frame++)
                {
                    game.Do("wait 0.016");
                    Assert.Equal("False", game.Show("MissionCompleteBanner GameCompleteNotification.AnimStarted"));
                }
                // Only plays after the mark matter, so the earlier alarm does not fail this check.
                Assert.DoesNotContain("play EnergyAlarm", MasterAudio.History.Skip(mark));
            }
        }

        [Fact]
        public void MuteButtonsToggleTheSound()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                game.Do("click HUD MuteSFX");
                // One MuteSFX click mutes the mixer and a second click unmutes it.
                Assert.Equal("True", game.Show("MasterAudio.MixerMuted"));
                game.Do("click HUD MuteSFX");
                Assert.Equal("False", game.Show("MasterAudio.MixerMuted"));
                // With PrintEvents on, playlist mute and unmute events are printed and can be
                // matched in the click output.
                game.Do("set MasterAudio.PrintEvents true");
                Assert.Contains("audio: playlists mute", game.Do("click HUD MuteMusic"));
                Assert.Contains("audio: playlists unmute", game.Do("click HUD MuteMusic"));
            }
        }

        [Fact]
        public void CameraFollowsShipAndZoomsInDuringTimeWarp()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                Assert.Equal("Player", game.Show("\"Main Camera\" CameraController.Target"));
                Assert.Equal(game.Show("Player Transform.position"), game.Show("\"Main Camera\" CameraFollow.LookAt"));
                // At rest the camera sits 35 units away with a -45 tilt, compared as printed text.
                Assert.Equal("35", game.Show("\"Main Camera\" CameraFollow.Distance"));
                Assert.Equal("-45", game.Show("\"Main Camera\" CameraFollow.Tilt"));

                game.Do("click HUD TimewarpOn", "wait 2");
                float zoomed = game.ShowFloat("\"Main Camera\" CameraFollow.Distance");
                // Two seconds of time warp pull the camera in to between 20 and 33 units.
                Assert.InRange(zoomed, 20f, 33f);
                game.Do("click HUD TimewarpOff", "wait 3");
                // Three seconds after warp ends, the distance must have grown back by more than
                // one unit.
                Assert.True(game.ShowFloat("\"Main Camera\" CameraFollow.Distance") > zoomed + 1f);
            }
        }

        [Fact]
        public void CameraFollowsTheOrbitNodeInOrbit()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                game.Do("joy -1 0", "wait 0.7", "joy end", "wait 3");
                Assert.Equal("OnOrbit", game.Show("Player PlayerController.PlayerState"));
                Assert.Equal("PlanetA", game.Show("\"Main Camera\" CameraController.Target"));
                // In orbit the camera looks at PlanetA's centre, (-24, -20), not at the ship.
                Assert.Equal("(-24.0, -20.0, 0.0)", game.Show("\"Main Camera\" CameraFollow.LookAt"));
            }
        }

        [Fact]
        public void CameraZoomsInAndTiltsAtTheGate()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                game.Do("set MissionController MissionController.EarnedPickups 5", "wait 5");
                Assert.Equal("OnGate", game.Show("Player PlayerController.PlayerState"));
                Assert.Equal("SpaceGate", game.Show("\"Main Camera\" CameraController.Target"));
                // On the gate the camera comes closer than the resting 35 and tilts further,
                // between -65 and -50.
                Assert.InRange(game.ShowFloat("\"Main Camera\" CameraFollow.Distance"), 15f, 30f);
                Assert.InRange(game.ShowFloat("\"Main Camera\" CameraFollow.Tilt"), -65f, -50f);
            }
        }

        [Fact]
        public void CameraShakesOnlyWhileHeatIsPastTheThreshold()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // The resting angles are kept as text to compare against during and after the
                // shake.
                string rest = game.Show("\"Main Camera\" Transform.localEulerAngles");
                game.Do("click HUD BoostingOn", "wait 1.5");
                // 1.5 s of boosting raises heat to 0.3–0.59, still below the 0.6 needed to shake.
                Assert.InRange(game.ShowFloat("HUD HUDController.PlayerHeat"), 0.3f, 0.59f);
                Assert.Equal("False", game.Show("\"Main Camera\" CameraShake.Shaking"));

                game.Do("wait 1");
                Assert.True(game.ShowFloat("HUD HUDController.PlayerHeat") >= 0.6f);
                Assert.Equal("True", game.Show("\"Main Camera\" CameraShake.Shaking"));
                Assert.NotEqual(rest, game.Show("\"Main Camera\" Transform.localEulerAngles"));

                game.Do("click HUD BoostingOff", "wait 4");
                Assert.True(game.ShowFloat("HUD HUDController.PlayerHeat") < 0.6f);
                Assert.Equal("False", game.Show("\"Main Camera\" CameraShake.Shaking"));
                // Once heat falls back below 0.6, the camera returns exactly to its resting
                // angles.
                Assert.Equal(rest, game.Show("\"Main Camera\" Transform.localEulerAngles"));
            }
        }

        [Fact]
        public void TestAnimColorEasesTintTowardColorToAndBack()
        {
            using (Driver game = new Driver())
            {
                game.EnterLevel(1, 1);
                TestAnimColor anim = GameObject.Find("TestAnimColor").GetComponent<TestAnimColor>();
                bool reachedTo = false;
                bool cameBack = false;
                // The tint is sampled every 0.5 s for at most 30 s. The loop first waits for it to
                // reach colorTo and only then looks for a return to color.
                for (int i = 0; i < 60 && !cameBack; i++)
                {
                    game.Do("wait 0.5");
                    Color tint = anim.AnimMaterial.GetColor("_TintColor");
                    if (!reachedTo)
                        reachedTo = Near(tint, anim.colorTo);
                    else
                        cameBack = Near(tint, anim.color);
                }
                Assert.True(reachedTo, "tint never reached colorTo");
                Assert.True(cameBack, "tint never came back to color");
            }
        }

        static bool Near(Color a, Color b)
        {
            // Two colours match when every channel, alpha included, differs by less than 0.01.
            return Mathf.Abs(a.r - b.r) < 0.01f && Mathf.Abs(a.g - b.g) < 0.01f
                && Mathf.Abs(a.b - b.b) < 0.01f && Mathf.Abs(a.a - b.a) < 0.01f;
        }

        // The alpha of a colour shown as "RGBA(r, g, b, a)".
        static float Alpha(string rgba)
        {
            // Numbers strips "RGBA" and the brackets, so index 3 is the alpha channel.
            return Driver.Numbers(rgba)[3];
        }
    }
}
