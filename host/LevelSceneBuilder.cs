// The one scene builder for every "Level{zone}_{node}" scene: the level's data comes from
// GlobalController.SelectedZone / SelectedLevel (set by the menu before loading).
//
// Layout (world XY plane, z = 0; the ship flies along its local up, +y at rotation 0). Ship 1 cruises
// at 8 units/s and free flight drains 8 energy/s out of 100, so the targets sit 20 to 40 units from
// the RestPoint, each in its own direction with a clear lane from there:
//   origin (0, 0)           centre of the regular pickup field (RPickup.PSpawnRadius 40..58, pickups
//                           keep out of PMinRadius 20); energy and warp pickups never within 17
//   EntryPoint (0, -520)    the intro warp starts here, the ship facing StartPoint (+y)
//   StartPoint (0, -118)    the warp ends within 30 of it; the ship then slows from 200 to its
//                           MinSpeed over 1 s and cruises on
//   RestPoint (0, -20)      about where the ship is, heading +y, when the game turns Playing
//   SpawnPoint1/2/3         (0, -25), (-12, -32), (10, -28); replays start there facing the origin
//   PlanetA                 (-24, -20)  west: landing ring radius 8 (static; pivot (-24, -40))
//   ChargeTower             (24, -20)   east: charges within 11
//   SpaceGate               (0, 12)     north: collider radius 4, tag "StarGate" (32 from the
//                                       RestPoint, so the exit arrow shows there; it hides within 31)
//   LaserTurret             (22, 2)     north-east: faces the RestPoint (up towards south-west),
//                                       cone 120 deg, fires within 10; hit collider radius 1.5
//   EnemyAsteroid           (-20, 0)    north-west: collider radius 2, tag "EAsteroid"
//   Sun                     (-26, -46)  south-west: collider radius 6, tag "Sun"
//   Asteroid                (18, -38)   south-east: collider radius 2.5, tag "Asteroid"
//   EnergyDepot             (18, 22)    north-north-east (lasers reach it from the RestPoint);
//                                       hit collider radius 2, tag "EnergyDepot"
//   MineSpawner1            (44, -32)   east-south-east (beyond the charge tower): a mine arms within 11
//   MineSpawner2            (-40, 40)   far north-west
//   LightningManager        (40, -55)   far south-east: charges within 11
//   PlanetB                 (45, 40)    far north-east: landing ring radius 8 (static; pivot (45, 60))
//   SatelliteB1             orbits PlanetB at distance 14, 8 deg/s, starting at (45, 54); landing
//                           ring radius 5; its pivot sits under the root "Satellites"
//   UfoManager              UFOs roam 45 to 70 from the origin (they turn away inside 45), up to 3,
//                           the first after 10 s; a UFO locks within 11
//   TestAnimColor           (0, -60)    an object with TestAnimColor only
// The intro lane (x = 0, y from -520 to -20) is kept clear: landing rings, mines and towers act on a
// FreeRoam ship even during the intro.
//
// Objects a user names: "Player" (PlayerController), "HUD" (HUDController), "GameController",
// "MissionController", "TutorialManager", "IntroManager", "Main Camera" (CameraFollow,
// CameraController, CameraShake), "UICamera", "TestAnimColor", "SpaceGate", "LaserTurret",
// "EnergyDepot", "ChargeTower", "LightningManager", "UfoManager", "MineManager", the menus
// "PauseMenu", "LevelFailedMenu", "LevelWinMenu", "SelectTutorialMenu", "MissionObjectivesMenu".
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class LevelSceneBuilder
    {
        static readonly Vector3 EntryPos = new Vector3(0f, -520f, 0f);
        static readonly Vector3 StartPos = new Vector3(0f, -118f, 0f);
        static readonly Vector3 RestPos = new Vector3(0f, -20f, 0f);
        static readonly Vector3[] SpawnPositions =
        {
            new Vector3(0f, -25f, 0f),
            new Vector3(-12f, -32f, 0f),
            new Vector3(10f, -28f, 0f),
        };
        static readonly Vector3 PlanetAPos = new Vector3(-24f, -20f, 0f);
        static readonly Vector3 PlanetAPivot = new Vector3(-24f, -40f, 0f);
        static readonly Vector3 TowerPos = new Vector3(24f, -20f, 0f);
        static readonly Vector3 GatePos = new Vector3(0f, 12f, 0f);
        static readonly Vector3 TurretPos = new Vector3(22f, 2f, 0f);
        static readonly Vector3 EAsteroidPos = new Vector3(-20f, 0f, 0f);
        static readonly Vector3 SunPos = new Vector3(-26f, -46f, 0f);
        static readonly Vector3 AsteroidPos = new Vector3(18f, -38f, 0f);
        static readonly Vector3 DepotPos = new Vector3(18f, 22f, 0f);
        static readonly Vector3[] MineSpawnerPositions =
        {
            new Vector3(44f, -32f, 0f),
            new Vector3(-40f, 40f, 0f),
        };
        static readonly Vector3 LightningPos = new Vector3(40f, -55f, 0f);
        static readonly Vector3 PlanetBPos = new Vector3(45f, 40f, 0f);
        static readonly Vector3 PlanetBPivot = new Vector3(45f, 60f, 0f);
        const float SatelliteDistance = 14f;
        const float SatelliteOrbitSpeed = 8f;
        static readonly Vector3 TestAnimPos = new Vector3(0f, -60f, 0f);

        // Every root made by this build, in creation order; each is inactive until the end.
        static List<GameObject> roots;

        public static void Build()
        {
            roots = new List<GameObject>();

            // Spawn points, entry and start: plain tagged transforms, active before GameController.Awake.
            GameObject spawnPoints = Root("SpawnPoints", Vector3.zero);
            for (int i = 0; i < SpawnPositions.Length; i++)
            {
                GameObject sp = Child(spawnPoints, "SpawnPoint" + (i + 1), SpawnPositions[i]);
                sp.tag = "SpawnPoint";
            }
            GameObject entryPoint = Root("EntryPoint", EntryPos);
            GameObject startPoint = Root("StartPoint", StartPos);

            // GameController first: its Start (InitPlayers) must run before PlayerController.Start.
            GameObject gcGo = Root("GameController", Vector3.zero);
            GameController gc = gcGo.AddComponent<GameController>();
            BonusManager bonusManager = gcGo.AddComponent<BonusManager>();
            gc.ScoresConfig = new BonusConfig();
            gc.PenaltyConfig = new PenaltyConfig();
            gc.BonusManager = bonusManager;
            gc.EntryPoint = entryPoint.transform;
            gc.StartPoint = startPoint.transform;

            GameObject mcGo = Root("MissionController", Vector3.zero);
            MissionController mission = mcGo.AddComponent<MissionController>();

            // The HUD (and its menus, notifications and tutorial); HUDController.Start must run
            // before IntroManager.Start.
            Ui ui = BuildUi(mission);

            GameObject mmGo = Root("MineManager", Vector3.zero);
            MineManager mineManager = mmGo.AddComponent<MineManager>();
            gc.MineManager = mineManager;
            for (int i = 0; i < MineSpawnerPositions.Length; i++)
            {
                GameObject spawner = Root("MineSpawner" + (i + 1), MineSpawnerPositions[i]);
                spawner.tag = "MineSpawner";
                spawner.AddComponent<MineSpawner>();
            }

            PlayerController player = BuildPlayer();

            CameraRig rig = BuildCameras(player);
            ui.Hud.CameraController = rig.Controller;

            GameObject introGo = Root("IntroManager", Vector3.zero);
            IntroManager intro = introGo.AddComponent<IntroManager>();
            intro.PlayerController = player;
            intro.CameraFollow = rig.Follow;
            intro.IntroObjects = rig.IntroObjects;
            intro.Clouds = rig.Clouds;
            intro.WarpStars = rig.WarpStars;
            intro.WarpTunnelMat = rig.WarpTunnelMat;

            BuildWorld(ui.Hud);
            BuildServices();
            BuildPools();

            // Awake order: spawn points and entry/start first (GameController.Awake collects the
            // spawn points), then the rest in creation order.
            foreach (GameObject root in roots)
            {
                root.SetActive(true);
            }
            roots = null;
        }

        // A root object, inactive at once; activated at the end of Build.
        static GameObject Root(string name, Vector3 position)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            roots.Add(go);
            return go;
        }

        // A child placed at localPosition under parent (parented before any component is added).
        static GameObject Child(GameObject parent, string name, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        static GameObject Child(GameObject parent, string name)
        {
            return Child(parent, name, Vector3.zero);
        }

        // A child with a MeshFilter and a MeshRenderer showing a material of that name.
        static MeshRenderer Visual(GameObject go, string materialName)
        {
            go.AddComponent<MeshFilter>();
            MeshRenderer mr = go.AddComponent<MeshRenderer>();
            mr.material = new Material(materialName);
            return mr;
        }

        static SphereCollider Sphere(GameObject go, float radius)
        {
            SphereCollider sc = go.AddComponent<SphereCollider>();
            sc.radius = radius;
            return sc;
        }

        // The rotation about z that turns local up (+y) from `from` towards `to`.
        static Quaternion FaceTowards(Vector3 from, Vector3 to)
        {
            Vector3 dir = to - from;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            return Quaternion.Euler(0f, 0f, angle - 90f);
        }
    }
}
