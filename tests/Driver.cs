using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One host session run in-process, driven by the same commands a user types. Each driver has
    /// its own PlayerPrefs file, removed on Dispose unless the test passed its own path.
    /// </summary>
    public sealed class Driver : IDisposable
    {
        readonly StringWriter output = new StringWriter();
        readonly bool ownsPrefs;

        public Session Session { get; private set; }
        public string PrefsPath { get; private set; }

        public Driver(string prefsPath = null, int seed = 1)
        {
            ownsPrefs = prefsPath == null;
            PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
            Session = new Session(output, seed, PrefsPath);
        }

        /// <summary>Everything the session has printed so far.</summary>
        public string Output
        {
            get { return output.ToString(); }
        }

        /// <summary>Runs the commands in order and returns what they printed.</summary>
        public string Do(params string[] commands)
        {
            int start = output.GetStringBuilder().Length;
            foreach (string command in commands)
                Session.Execute(command);
            return output.ToString().Substring(start);
        }

        /// <summary>The value that `show TARGET` prints after " = ".</summary>
        public string Show(string target)
        {
            string text = Do("show " + target).Trim();
            int at = text.LastIndexOf(" = ", StringComparison.Ordinal);
            Assert.True(at >= 0, "show " + target + " printed: " + text);
            return text.Substring(at + 3);
        }

        public float ShowFloat(string target)
        {
            return float.Parse(Show(target), CultureInfo.InvariantCulture);
        }

        /// <summary>The numbers of a shown vector "(x, y, z)" or colour "RGBA(r, g, b, a)".</summary>
        public static float[] Numbers(string shown)
        {
            return shown.Replace("RGBA", "").Trim('(', ')').Split(',')
                .Select(part => float.Parse(part.Trim(), CultureInfo.InvariantCulture)).ToArray();
        }

        public Vector3 ShowVector(string target)
        {
            float[] v = Numbers(Show(target));
            return new Vector3(v[0], v[1], v[2]);
        }

        /// <summary>Puts the ship at (x, y) heading `angle` degrees about z (0 is +y).</summary>
        public void PlaceShip(float x, float y, float angle)
        {
            Do(string.Format(CultureInfo.InvariantCulture, "set Player Transform.position {0},{1},0", x, y),
               string.Format(CultureInfo.InvariantCulture, "set Player Transform.eulerAngles 0,0,{0}", angle));
        }

        /// <summary>
        /// From the menu through the zone map (GoToZone, a tap on the level node, PlayLevel) and
        /// the Loading scene into Level{zone}_{node}.
        /// </summary>
        public void EnterLevel(int zone, int node)
        {
            Do("wait 1", "close \"MainMenu Panel\"", "open \"ZoneMap Panel\"",
               "click \"ZoneMap Panel\" GoToZone" + zone, "wait 2",
               "tap Node" + zone + "_" + node, "click \"ZoneMap Panel\" PlayLevel", "wait 5");
            Assert.Equal("Level" + zone + "_" + node, Show("Engine.ActiveScene"));
        }

        /// <summary>
        /// Enters the level with the tutorials marked done, closes the mission objectives and
        /// waits out the warp-in until the game is Playing.
        /// </summary>
        public void PlayLevel(int zone, int node)
        {
            Do("wait 1", "set GlobalController.Player.IsTutorialCompleted true",
               "set GlobalController.Player.IsWeaponIntroCompleted true");
            EnterLevel(zone, node);
            if (zone == 1 && node == 1)
                Do("click HUD CancelTutorial", "wait 1");
            Do("click HUD HideMissionObjectives", "wait 6");
            Assert.Equal("Playing", Show("GameController GameController.GameState"));
        }

        public void Dispose()
        {
            if (ownsPrefs && File.Exists(PrefsPath))
                File.Delete(PrefsPath);
        }
    }
}
