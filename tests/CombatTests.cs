/*
 * Drives level 1_1 through a Driver session and checks combat outcomes in three ways: values
 * printed by show, live engine objects, and counts in the MasterAudio play history. Each test
 * places the ship with PlaceShip, waits simulated time, then compares energy, score and sound
 * counts with expected arithmetic. Sounds are counted only from a mark taken just before the
 * action, so plays earlier in the session are ignored. Live keeps active objects from
 * Engine.AllObjects that carry a given component. PlayShip selects a ship through the hangar menu
 * before the level starts. Most tests end by asserting that Engine.Errors is empty.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Level combat through the host: weapon fire, mines, UFOs, the laser turret, the energy depot,
    /// the charge tower and lightning, asteroids. The ship is put next to each target (see the
    /// layout in host/LevelSceneBuilder.cs); triggers, lasers, locks and scoring run in the game.
    /// </summary>
    public class CombatTests
    {
        [Fact]
        public void WeaponFireSpawnsOneLaserPerSlotChargesEnergyAndHitsDespawn()
        {
            using (Driver game = new Driver())
            {
                // The shot count and the energy arithmetic below expect two lasers per press for
                // ship 2.
                PlayShip(game, 2);
                float before = Energy(game);
                // Plays counts only history entries after this index, so sounds from the menu and
                // warp-in are excluded.
                int mark = MasterAudio.History.Count;

                // The 0.01 s wait is short enough for the lasers to be counted while they are
                // still live.
                game.Do("key Space down", "wait 0.01");
                PlayerController player = Live<PlayerController>().Single();
                LaserProjectile[] shots = Live<LaserProjectile>();
                Assert.Equal(2, shots.Length);
                Assert.All(shots, s => Assert.Same(player, s.WhoFired));
                // Two shots at 0.5 each plus an 8/60 term: with before = 70 the expected value is
                // 70 - 1 - 0.133 = 68.87, compared to 2 decimal places.
                Assert.Equal(before - 2 * 0.5f - 8f / 60f, Energy(game), 2);

                // By the end, every laser must be gone. The counts expect exactly two HumanLaser
                // and four LaserImpact plays, which ties despawning to hits.
                game.Do("wait 0.35", "key Space up", "wait 0.5");
                Assert.Equal(2, Plays(mark, "HumanLaser"));
                Assert.Equal(4, Plays(mark, "LaserImpact"));
                Assert.Empty(Live<LaserProjectile>());
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void MineArmsHomesAndCostsScoreAndEnergyOnContact()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // Starting from 500 lets the contact penalty show as a plain drop to 400.
                game.Do("set GameController GameController.GameScore 500");
                // A heading of -90 turns the nose from +y to +x, so the ship faces east along y =
                // -32. That is the row where MineSpawner1's mine reappears at (44, -32) in the
                // next test.
                game.PlaceShip(32f, -32f, -90f);
                float before = Energy(game);
                int mark = MasterAudio.History.Count;

                game.Do("wait 2");
                Assert.Equal(1, Plays(mark, "MineLock"));
                Assert.True(Plays(mark, "MineFollow") > 0);
                Assert.Equal(1, Plays(mark, "MineExplosion"));
                Assert.Equal(1, Plays(mark, "ShieldHit"));
                Assert.Equal("400", game.Show("ScoreLabel UILabel.text"));
                // The 2f * 8f term matches the two seconds waited, and 50 is the contact cost.
                // With before = 70 the expectation is 70 - 16 - 50 = 4, compared to whole units.
                Assert.Equal(before - 2f * 8f - 50f, Energy(game), 0);
                // Only MineSpawner1's mine must be gone; mines from other spawners may still be
                // live.
                Assert.DoesNotContain(Live<Mine>(), m => m.ParentSpawner.name == "MineSpawner1");
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void MineShotByPlayerScoresBonusTimesModifierAndSpawnerRefillsAfterCycle()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // With the modifier at 3, the expected score of 150 is 50 times 3, and the
                // modifier then reads 4, one step higher.
                game.Do("set GameController BonusManager.ScoreModifier 3");
                // The ship is 30 units west of the mine's spot, facing east, so a held trigger
                // fires straight along the row.
                game.PlaceShip(14f, -32f, -90f);

                game.Do("key Space down", "wait 2", "key Space up");
                Assert.Equal("150", game.Show("ScoreLabel UILabel.text"));
                Assert.Equal("4", game.Show("GameController BonusManager.ScoreModifier"));
                Assert.DoesNotContain(Live<Mine>(), m => m.ParentSpawner.name == "MineSpawner1");

                // Orbiting keeps the ship alive (a dead player would clear the spawner at once).
                game.PlaceShip(-24f, -14f, 0f);
                // The spawner is still empty after 7 s but refilled by 21 s in total, so the
                // refill delay lies between those two times.
                game.Do("wait 7");
                Assert.DoesNotContain(Live<Mine>(), m => m.ParentSpawner.name == "MineSpawner1");
                game.Do("wait 14");
                // The orbit state is read before the mine check, so a refill cannot be credited to
                // a player death.
                Assert.Equal("OnOrbit", game.Show("Player PlayerController.PlayerState"));
                Mine fresh = Live<Mine>().Single(m => m.ParentSpawner.name == "MineSpawner1");
                // The refilled mine stands exactly at its spawn point, not where the old mine had
                // homed to.
                Assert.Equal(new Vector3(44f, -32f, 0f), fresh.transform.position);
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void UfoLocksChasesFiresAndDiesToPlayerLaserDroppingAnEnergyPickup()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // Three seconds of play are enough for the UFO manager to field its three UFOs.
                game.Do("wait 3");
                Assert.Equal("3", game.Show("UfoManager UfoManager.UfosOnScene"));
                Assert.Equal(3, Live<Ufo>().Length);

                // Just ahead of a UFO, flying its way: it locks on, chases and fires.
                Ufo ufo = Live<Ufo>().First();
                Vector3 ahead = ufo.transform.position + ufo.transform.up * 6f;
                // Reusing the UFO's z angle gives the ship the UFO's heading, since both move
                // along their local up.
                game.PlaceShip(ahead.x, ahead.y, ufo.transform.eulerAngles.z);
                int mark = MasterAudio.History.Count;
                game.Do("wait 1");
                Assert.Equal(UfoState.Chasing, ufo.UfoState);
                Assert.True(Plays(mark, "LaserAlien") > 0);
                Assert.True(Plays(mark, "ShieldHit") > 0);

                // The pickup count is taken before the kill so the dropped energy pickup shows as
                // exactly one more.
                int pickups = Live<EnergyPickup>().Length;
                game.Do("key Space down");
                // Each step re-aims at the UFO's current position while fire is held, for at most
                // 80 steps (8 s). The loop leaves early once the UFO is Dead.
                for (int i = 0; i < 80 && ufo.UfoState != UfoState.Dead; i++)
                {
                    Vector3 at = ufo.transform.position;
                    Aim(game, at);
                    game.Do("wait 0.1");
                }
                game.Do("key Space up");
                Assert.Equal(UfoState.Dead, ufo.UfoState);
                Assert.Equal("100", game.Show("ScoreLabel UILabel.text"));
                Assert.Equal(pickups + 1, Live<EnergyPickup>().Length);
                // The count drops from 3 to 2 on the kill. Parking in orbit for 10 s then lets it
                // climb back to 3.
                Assert.Equal("2", game.Show("UfoManager UfoManager.UfosOnScene"));

                game.PlaceShip(-24f, -14f, 0f);
                game.Do("wait 10");
                Assert.Equal("3", game.Show("UfoManager UfoManager.UfosOnScene"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void UfoDoesNotLockOnAShipOnTheGate()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // Setting EarnedPickups to 5 completes the mission. The short wait lets that
                // register before the ship is moved onto the origin.
                game.Do("wait 3", "set MissionController MissionController.EarnedPickups 5", "wait 0.1");
                game.PlaceShip(0f, 0f, 0f);
                game.Do("wait 1.5");
                Assert.Equal("OnGate", game.Show("Player PlayerController.PlayerState"));

                // The gate lies inside the UFOs' inner ring here, so the ship on it is put beside
                // a roaming UFO.
                Ufo ufo = Live<Ufo>().First(u => u.UfoState == UfoState.FreeRoam);
                // Only the position changes here: the ship goes 3 units east of the UFO, heading
                // north. The test relies on the state already read as OnGate.
                game.PlaceShip(ufo.transform.position.x + 3f, ufo.transform.position.y, 0f);
                int mark = MasterAudio.History.Count;
                game.Do("wait 0.5");
                // A lock would show as a MineLock play and a state change, so both are checked to
                // stay absent.
                Assert.Equal(0, Plays(mark, "MineLock"));
                Assert.Equal(UfoState.FreeRoam, ufo.UfoState);
            }
        }

        [Fact]
        public void UfoTouchCostsEnergyAndBouncesTheShip()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                game.Do("wait 3");
                Ufo ufo = Live<Ufo>().First();
                Vector3 at = ufo.transform.position;
                float before = Energy(game);
                float ufoBefore = ufo.Energy;
                int mark = MasterAudio.History.Count;

                // Overlapping it from the south, nose up: the bounce turns the ship to about 225 deg.
                game.PlaceShip(at.x, at.y - 2f, 0f);
                game.Do("wait 0.01");
                // With before = 70, energy must read 70 - 10 - 0.133 = 59.87 to 2 decimals. The
                // UFO's own energy drops by the same 10, compared exactly.
                Assert.Equal(before - 10f - 8f / 60f, Energy(game), 2);
                Assert.Equal(ufoBefore - 10f, ufo.Energy);
                Assert.Equal(1, Plays(mark, "Impacts"));
                Assert.Equal(1, Plays(mark, "ShieldHit"));
                // The window is 225 degrees plus or minus 10.
                Assert.InRange(Live<PlayerController>().Single().transform.eulerAngles.z, 215f, 235f);
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void LaserTurretLocksFiresAndShotDownScoresThenRespawnsAfterTimeToSpawn()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                LaserTurret turret = Live<LaserTurret>().Single();

                // In range and in the cone, flying away from it.
                game.PlaceShip(20f, 0f, 135f);
                int mark = MasterAudio.History.Count;
                float before = Energy(game);
                // A single 0.1 s wait is enough for the turret to move from Idle to Locked.
                game.Do("wait 0.1");
                Assert.Equal(LaserTurretState.Locked, turret.LaserTurretState);
                game.Do("wait 0.5");
                Assert.True(Plays(mark, "LaserAlien") > 0);
                // The loss must exceed 0.6 * 8 + 7 = 11.8, more than drain over the 0.6 s waited
                // could explain on its own.
                Assert.True(Energy(game) < before - 0.6f * 8f - 7f);

                // A full tank and a long volley from just outside its range, kept there.
                // Pickups met on the way may raise the modifier: the kill scores UfoBonus times it.
                GameController gc = Live<GameController>().Single();
                int score = 0;
                int modifier = 1;
                // Topping energy up to 100 keeps the ship alive through up to 60 rounds of 0.2 s
                // (12 s). It is re-placed at the same spot and heading each round.
                game.Do("set Player PlayerController.CurrentEnergy 100", "key Space down");
                for (int i = 0; i < 60 && turret.LaserTurretState != LaserTurretState.Destroyed; i++)
                {
                    // Score and modifier are sampled before each wait, so after the kill they
                    // still hold the values from just before it. For example, 300 and 2 give an
                    // expected label of 500.
                    score = gc.GameScore;
                    modifier = gc.BonusManager.ScoreModifier;
                    game.PlaceShip(13.2f, -6.8f, -45f);
                    game.Do("wait 0.2");
                }
                game.Do("key Space up");
                Assert.Equal(LaserTurretState.Destroyed, turret.LaserTurretState);
                // The turret's visual is switched off while it is destroyed.
                Assert.Equal("False", game.Show("TurretVisual GameObject.activeSelf"));
                Assert.Equal((score + 100 * modifier).ToString(), game.Show("ScoreLabel UILabel.text"));
                Assert.True(Plays(mark, "MineExplosion") > 0);

                game.PlaceShip(-24f, -14f, 0f);
                // Still destroyed at 2 s and Idle again at 5.5 s, so the respawn time falls
                // between the two.
                game.Do("wait 2");
                Assert.Equal(LaserTurretState.Destroyed, turret.LaserTurretState);
                game.Do("wait 3.5");
                Assert.Equal(LaserTurretState.Idle, turret.LaserTurretState);
                Assert.Equal("True", game.Show("TurretVisual GameObject.activeSelf"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void EnergyDepotShotDownSpawnsPickupsAroundItAndScores()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                Vector3 depot = new Vector3(18f, 22f, 0f);
                // The heading aims at the depot. The offset (23.6, 55.1) lies atan(23.6 / 55.1) ≈
                // 23.2 degrees clockwise of +y, and clockwise is negative about z, hence -23.2.
                game.PlaceShip(-5.6f, -33.1f, -23.2f);
                int onScene = int.Parse(game.Show("GameController GameController.PickupsOnScene"));
                // Pickups already near the depot are counted first, so the later check demands at
                // least ten new ones around it.
                int near = Live<Pickup>().Count(p => Vector3.Distance(p.transform.position, depot) <= 20f);

                // Scores UfoBonus times the modifier (pickups met on the way may raise it).
                GameController gc = Live<GameController>().Single();
                int score = 0;
                int modifier = 1;
                game.Do("key Space down");
                // Fire is held in 0.1 s steps, for at most 8 s, while the depot's visual is still
                // shown.
                for (int i = 0; i < 80 && game.Show("DepotVisual GameObject.activeSelf") == "True"; i++)
                {
                    score = gc.GameScore;
                    modifier = gc.BonusManager.ScoreModifier;
                    game.Do("wait 0.1");
                }
                game.Do("key Space up");
                Assert.Equal("False", game.Show("DepotVisual GameObject.activeSelf"));
                Assert.Equal((score + 100 * modifier).ToString(), game.Show("ScoreLabel UILabel.text"));
                // The scene's pickup counter must rise by exactly ten.
                Assert.Equal((onScene + 10).ToString(), game.Show("GameController GameController.PickupsOnScene"));
                Assert.True(Live<Pickup>().Count(p => Vector3.Distance(p.transform.position, depot) <= 21f) >= near + 10);
                Assert.Empty(Engine.Errors);
            }
        }

        [Theory]
        [InlineData("TowerLightning", 24f, -20f)]
        [InlineData("LightningManager/Lightning", 40f, -55f)]
        public void ChargerLocksLightningOnTheShipAndEnergyRises(string bolt, float x, float y)
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                // The ship starts 10 units south of the given point, nose up, for each of the two
                // charger rows.
                game.PlaceShip(x, y - 10f, 0f);
                int mark = MasterAudio.History.Count;
                game.Do("wait 0.1");
                // Energy is sampled after the first 0.1 s, so the rise is measured only over the
                // next 1.5 s.
                float before = Energy(game);

                game.Do("wait 1.5");
                Assert.True(Energy(game) > before);
                Assert.Equal("True", game.Show(bolt + " GameObject.activeSelf"));
                // Exactly one Lightning play is expected, even though the lock lasts 1.5 s.
                Assert.Equal(1, Plays(mark, "Lightning"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Theory]
        [InlineData(1, 0, 300, 10)]
        [InlineData(2, 2, 320, 9)]
        public void AsteroidHitBouncesSpinsItAndCostsScoreAndEnergyLessDamageReduction(int ship, int armorSkill, int score, int energyLoss)
        {
            using (Driver game = new Driver())
            {
                // Row one uses ship 1 with no skill; row two uses ship 2 with skill 2 learned.
                PlayShip(game, ship, armorSkill);
                AsteroidSpinning asteroid = Live<AsteroidSpinning>().Single();
                // From 500 with a modifier of 2, the rows expect drops of 200 and 180, and the
                // modifier resets to 1.
                game.Do("set GameController GameController.GameScore 500", "set GameController BonusManager.ScoreModifier 2");
                game.PlaceShip(18f, -45f, 0f);
                float before = Energy(game);
                int mark = MasterAudio.History.Count;

                game.Do("wait 0.6");
                Assert.Equal(score.ToString(), game.Show("ScoreLabel UILabel.text"));
                Assert.Equal("1", game.Show("GameController BonusManager.ScoreModifier"));
                // The drain over 0.6 s is 0.6 * 8 = 4.8, plus the row's loss. With before = 70
                // that gives 55.2 for row one and 56.2 for row two, compared to whole units.
                Assert.Equal(before - 0.6f * 8f - energyLoss, Energy(game), 0);
                // The asteroid's RotationSpeed must read exactly 20 after the hit.
                Assert.Equal(20f, asteroid.RotationSpeed);
                Assert.Equal(225f, Live<PlayerController>().Single().transform.eulerAngles.z, 0);
                Assert.Equal(1, Plays(mark, "Impacts"));
                Assert.Equal(1, Plays(mark, "ShieldHit"));
                Assert.Empty(Engine.Errors);
            }
        }

        [Fact]
        public void EnemyAsteroidCostsAsAMineAndPlayerLaserDestroysItForMineBonus()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                game.Do("set GameController GameController.GameScore 500");
                // The ship is placed nose up at (-20, -8). Within 0.8 s it meets the enemy
                // asteroid, which costs the same 100 score and 50 energy as a mine.
                game.PlaceShip(-20f, -8f, 0f);
                float before = Energy(game);
                game.Do("wait 0.8");
                Assert.Equal("400", game.Show("ScoreLabel UILabel.text"));
                Assert.Equal(before - 0.8f * 8f - 50f, Energy(game), 0);

                int mark = MasterAudio.History.Count;
                // The ship moves to (-20, 20) heading 180, so its nose points south, back toward
                // the first spot.
                game.PlaceShip(-20f, 20f, 180f);
                game.Do("key Space down", "wait 1.6", "key Space up");
                Assert.Equal("False", game.Show("EnemyAsteroid GameObject.activeSelf"));
                Assert.Equal(1, Plays(mark, "MineExplosion"));
                // The kill adds 50 to the 400 left after the contact.
                Assert.Equal("450", game.Show("ScoreLabel UILabel.text"));
                Assert.Empty(Engine.Errors);
            }
        }

        // Ship `ship` (with skill `skill` learned, if any) chosen in the hangar, then level 1_1.
        private static void PlayShip(Driver game, int ship, int skill = 0)
        {
            // The wait lets the menu scene start before the player's data is changed.
            game.Do("wait 1");
            // Unlocking goes straight through the GlobalController singleton, not through menu
            // buttons.
            Singleton<GlobalController>.Instance.Player.UnlockShip(ship);
            if (skill > 0)
                Singleton<GlobalController>.Instance.Player.UnlockSkill(ship, skill);
            // The menu shows the ship's button once it is unlocked and the panel is shown again.
            game.Do("close \"MainMenu Panel\"", "open \"MainMenu Panel\"", "click R" + ship + " SetShipActive");
            // The selected ship id confirms that the click reached SetShipActive before the level
            // is entered.
            Assert.Equal(ship.ToString(), game.Show("GlobalController.SelectedShip.ShipId"));
            game.PlayLevel(1, 1);
        }


        // Turns the ship's nose (local up) towards the point.
        private static void Aim(Driver game, Vector3 target)
        {
            // Worked example: a target due east gives d = (1, 0), atan2 = 0 and angle -90. A
            // target due north gives 90 - 90 = 0, matching PlaceShip's convention that 0 faces +y.
            Vector3 d = target - Live<PlayerController>().Single().transform.position;
            float angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - 90f;
            game.Do(string.Format(CultureInfo.InvariantCulture, "set Player Transform.eulerAngles 0,0,{0}", angle));
        }

        private static float Energy(Driver game)
        {
            // The value is read as printed text and parsed with the invariant culture inside
            // ShowFloat.
            return game.ShowFloat("Player PlayerController.CurrentEnergy");
        }

        private static int Plays(int from, string sound)
        {
            // Only entries exactly equal to "play " plus the name count; stop entries and other
            // sounds are ignored.
            return MasterAudio.History.Skip(from).Count(e => e == "play " + sound);
        }

        private static T[] Live<T>() where T : Component
        {
            // Null entries and objects inactive in the hierarchy are dropped before the component
            // lookup, so destroyed or hidden targets are not counted.
            return Engine.AllObjects.Where(go => go != null && go.activeInHierarchy)
                .Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
        }
    }
}
