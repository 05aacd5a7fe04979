/*
 * Runs the host the way a user would, through Program.Main with a script file and a fresh prefs
 * file. Console output is captured, then checked for printed lines in order, for the exit code,
 * and for quit stopping the script. RunProgram and AssertInOrder serve the two script tests. The
 * third test opens two Drivers on one prefs path to confirm that progress saved by one session is
 * read back by the next.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start as a user runs it (Program.Main with --script and --prefs: printed lines and exit
    /// code), and a restarted host on the same PlayerPrefs file keeping the progress.
    /// </summary>
    public class HostTests
    {
        /// <summary>Runs Program.Main on these script lines with a fresh prefs file; returns what it printed.</summary>
        private static string RunProgram(out int exitCode, params string[] lines)
        {
            // One random stem names both the script and the prefs file, so runs never share files.
            string stem = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
            File.WriteAllLines(stem + ".txt", lines);
            // The console writer is swapped for a StringWriter. Restoring it in finally means a
            // throwing Main still gets the console back and both files deleted.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                exitCode = Program.Main(new[] { "--prefs", stem + ".prefs", "--script", stem + ".txt" });
            }
            finally
            {
                Console.SetOut(console);
                File.Delete(stem + ".txt");
                File.Delete(stem + ".prefs");
            }
            return output.ToString();
        }

        private static void AssertInOrder(string output, params string[] lines)
        {
            int at = 0;
            foreach (string line in lines)
            {
                // Each expected line must end a printed line. It must also be found at or after
                // the previous match, so the lines are checked in order.
                int found = output.IndexOf(line + Environment.NewLine, at, StringComparison.Ordinal);
                Assert.True(found >= 0, "missing after position " + at + ": " + line + "\n" + output);
                at = found + line.Length;
            }
        }

        [Fact]
        public void ReadmeSessionReachesTheLevelShowsLabelsGoesOnAfterWrongNamesAndExitsZero()
        {
            int exitCode;
            // The script mixes valid commands with a missing method (Foo) and a missing object
            // (Nobody), then quits before a final show.
            string output = RunProgram(out exitCode,
                "wait 1",
                "show \"MainMenu Panel\" MenuHeader.PlayerCreditsStr",
                "show ShipInfo MenuShipInfo.ShipName",
                "close \"MainMenu Panel\"",
                "open \"ZoneMap Panel\"",
                "click \"ZoneMap Panel\" GoToZone1",
                "wait 2",
                "tap Node1_1",
                "show \"ZoneMap Panel\" MenuZonesManager.SelectedNodeName",
                "click \"ZoneMap Panel\" PlayLevel",
                "wait 5",
                "show Engine.ActiveScene",
                "click HUD CancelTutorial",
                "wait 1",
                "click HUD HideMissionObjectives",
                "wait 8",
                "show ScoreLabel UILabel.text",
                "show EnergyLabel UILabel.text",
                "click HUD Foo",
                "show Nobody GameObject.activeSelf",
                "show GameController GameController.GameState",
                "quit",
                "show Engine.ActiveScene");

            // The exit code stays 0 even though two commands named things that do not exist.
            Assert.Equal(0, exitCode);
            AssertInOrder(output,
                "\"MainMenu Panel\" MenuHeader.PlayerCreditsStr = 0",
                "ShipInfo MenuShipInfo.ShipName = Falcon",
                "\"ZoneMap Panel\" MenuZonesManager.SelectedNodeName = Alpha 1",
                "Engine.ActiveScene = Level1_1",
                "IntroFlash: Alpha 1 System",
                "ScoreLabel UILabel.text = 0",
                "EnergyLabel UILabel.text = 67",
                "no method Foo on \"HUD\"",
                "no object \"Nobody\"",
                "GameController GameController.GameState = Playing");
            // The show after quit never ran.
            Assert.Equal(output.IndexOf("Engine.ActiveScene =", StringComparison.Ordinal),
                output.LastIndexOf("Engine.ActiveScene =", StringComparison.Ordinal));
            // Wrong names are reported as printed messages, not as engine errors.
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ExitDialogApplicationQuitEndsTheProgramWithExitCodeZero()
        {
            int exitCode;
            // ShowExitDlg opens window 1, then ApplicationQuit ends the run, so the final show
            // never prints.
            string output = RunProgram(out exitCode, "wait 1", "click \"MainMenu Panel\" ShowExitDlg",
                "click \"MainMenu Panel\" ApplicationQuit", "show Engine.ActiveScene");

            Assert.Equal(0, exitCode);
            Assert.Contains("window 1 shown", output);
            // The absence of the show's output is the proof that the quit stopped the script.
            Assert.DoesNotContain("Engine.ActiveScene =", output);
        }

        [Fact]
        public void RestartedHostOnTheSamePrefsShowsTheSameProgress()
        {
            using (Driver game = new Driver())
            {
                // A won level 1 pays 120 credits and 60 exp; learning skill 1_1 then costs 100 and 50.
                game.PlayLevel(1, 1);
                game.Do("set GameController GameController.GameScore 250", "click HUD LevelWin", "wait 5",
                    "click HUD GoToMenu", "wait 4", "close \"MainMenu Panel\"", "open \"TechTree Panel\"",
                    "click Skill1_1 ShowSkillInfo", "wait 1", "click \"TechTree Panel\" UnlockSkill");
                Assert.Equal("20", game.Show("\"MainMenu Panel\" MenuHeader.PlayerCreditsStr"));
                // The second Driver gets the first one's path, so it does not own the file. Only
                // the outer Dispose deletes it.
                using (Driver again = new Driver(game.PrefsPath))
                {
                    again.Do("wait 1");
                    Assert.Equal("20", again.Show("\"MainMenu Panel\" MenuHeader.PlayerCreditsStr"));
                    // 120 - 100 leaves 20 credits and 60 - 50 leaves 10 exp, both read in a new
                    // session.
                    Assert.Equal("10", again.Show("\"MainMenu Panel\" MenuHeader.PlayerExpStr"));
                    Assert.Equal("250", again.Show("\"MainMenu Panel\" MenuHeader.PlayerScoreStr"));
                    // The shown ship energy carries the extra +20 inside colour markup, compared
                    // as the exact text.
                    Assert.Equal("100 <#63f4fd>+20</color>", again.Show("ShipInfo MenuShipInfo.ShipEnergy"));
                    again.Do("close \"MainMenu Panel\"", "open \"ZoneMap Panel\"", "click \"ZoneMap Panel\" GoToZone1",
                        "wait 2", "tap Node1_2");
                    // Winning level 1_1 left node 1_2 marked Unlocked in the saved progress.
                    Assert.Equal("<#00FF00>Unlocked</color>", again.Show("\"ZoneMap Panel\" MenuZonesManager.SelectedNodeStatus"));
                }
            }
        }
    }
}
