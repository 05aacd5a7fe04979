// Level scene: the things in space (planets and the satellite, the Sun, the asteroids, the laser
// turret, the energy depot, the charge tower, the lightning manager, the space gate, the UFO
// manager), the services (F3DTime, playlist controller, audio preset, TestAnimColor) and the pools
// with every prefab the scripts spawn. Positions: see the layout at the top of LevelSceneBuilder.cs.
using Lightning;
using PathologicalGames;
using UnityEngine;

namespace Host
{
    public static partial class LevelSceneBuilder
    {
        /// <summary>
        /// Places everything in space as roots, in a fixed order with the planets first. The HUD is
        /// used only for its two ring pairs.
        /// </summary>
        static void BuildWorld(HUDController hud)
        {
            BuildPlanets(hud);

            // The tag, the visual and the radius 6 collider all sit on the same root.
            GameObject sun = Root("Sun", SunPos);
            sun.tag = "Sun";
            Visual(sun, "Sun");
            Sphere(sun, 6f);

            GameObject asteroid = Root("Asteroid", AsteroidPos);
            asteroid.tag = "Asteroid";
            Visual(asteroid, "Asteroid");
            // Spins about (0.3, 1, 0.2) at speed 10; the collider goes on afterwards with radius
            // 2.5.
            AsteroidSpinning spinning = asteroid.AddComponent<AsteroidSpinning>();
            spinning.RotationVector = new Vector3(0.3f, 1f, 0.2f);
            spinning.RotationSpeed = 10f;
            Sphere(asteroid, 2.5f);

            GameObject enemyAsteroid = Root("EnemyAsteroid", EAsteroidPos);
            enemyAsteroid.tag = "EAsteroid";
            Visual(enemyAsteroid, "EnemyAsteroid");
            // The EAsteroid script and a radius 2 collider share the root tagged "EAsteroid".
            enemyAsteroid.AddComponent<EAsteroid>();
            Sphere(enemyAsteroid, 2f);

            BuildTurret();
            BuildDepot();
            BuildChargeTower();

            // The manager's visual and its bolt are two separate children; only the bolt is
            // referenced, through LightningGO.
            GameObject lightningGo = Root("LightningManager", LightningPos);
            Visual(Child(lightningGo, "LightningVisual"), "LightningManager");
            LightningManager lightning = lightningGo.AddComponent<LightningManager>();
            lightning.LightningGO = LightningBolt(lightningGo, "Lightning");

            // The gate's tag "StarGate" differs from its object name "SpaceGate".
            GameObject gate = Root("SpaceGate", GatePos);
            gate.tag = "StarGate";
            Visual(gate, "SpaceGate");
            SpaceGate spaceGate = gate.AddComponent<SpaceGate>();
            spaceGate.OnOff = Child(gate, "GateOn");
            Visual(spaceGate.OnOff, "GateOn");
            // The "on" overlay and the warp animation each get a visual and start inactive.
            spaceGate.OnOff.SetActive(false);
            spaceGate.warpanim = Child(gate, "GateWarp");
            Visual(spaceGate.warpanim, "GateWarp");
            spaceGate.warpanim.SetActive(false);
            Sphere(gate, 4f);

            // The manager sits at the origin, so its 45 to 70 roam band is measured from there. It
            // allows at most 3 UFOs with a cycle time of 10.
            GameObject ufoGo = Root("UfoManager", Vector3.zero);
            UfoManager ufos = ufoGo.AddComponent<UfoManager>();
            ufos.FreeRoamRadiusMin = 45f;
            ufos.FreeRoamRadiusMax = 70f;
            ufos.ActivationRadius = 10f;
            ufos.MaxUfosOnScene = 3;
            ufos.CycleTime = 10f;
        }

        // Planets: [system] / Pivot (RotationPivot) / Orbit (OrbitRotationNode) / planet (PlanetOrbitNode,
        // tag "OrbitalObject") / {Visual (OrbitNodeVisualRotation), LockOn (OrbitLandingNode)}.
        static void BuildPlanets(HUDController hud)
        {
            // Planets and satellites have separate roots, both at the origin, so world positions
            // set below equal local ones.
            GameObject planets = Root("Planets", Vector3.zero);
            // PlanetA: pivot (-24, -40), body (-24, -20), 20 above its pivot; orbit speed 0 keeps
            // it in place, and it spins at 30. PlanetB spins the other way, at -25.
            Planet(planets, "PlanetA", PlanetAPivot, PlanetAPos, 0f, 30f, hud.PlanetRing);
            Planet(planets, "PlanetB", PlanetBPivot, PlanetBPos, 0f, -25f, hud.PlanetRing);

            GameObject satellites = Root("Satellites", Vector3.zero);
            // The satellite's pivot is PlanetB's position and its body sits at (45, 40) + (0, 14,
            // 0) = (45, 54, 0), so it circles PlanetB at distance 14, with orbit speed 8 and spin
            // 40.
            Planet(satellites, "SatelliteB1", PlanetBPos, PlanetBPos + new Vector3(0f, SatelliteDistance, 0f),
                SatelliteOrbitSpeed, 40f, hud.SatelliteRing);
        }

        /// <summary>
        /// Builds the chain pivot, orbit, body, then the visual and the lock-on under the body.
        /// Orbit speed feeds both the orbit node's RPM and PlanetOrbitNode.OrbitSpeed, and spin
        /// feeds both the visual's RPM and RotationSpeed.
        /// </summary>
        static void Planet(GameObject system, string name, Vector3 pivotPos, Vector3 planetPos, float orbitSpeed, float spin, OrbitRing rings)
        {
            GameObject pivot = Child(system, name + "Pivot");
            // Child placed the pivot at local zero; setting the world position here places it by
            // world coordinates whatever the parent.
            pivot.transform.position = pivotPos;
            GameObject orbit = Child(pivot, name + "Orbit");
            orbit.AddComponent<OrbitRotationNode>().RPM = orbitSpeed;

            GameObject planet = Child(orbit, name);
            // The body hangs under the orbit node, so turning that node swings it around the
            // pivot; its distance from the pivot is the orbit radius.
            planet.transform.position = planetPos;
            planet.tag = "OrbitalObject";

            GameObject visual = Child(planet, name + "Visual");
            // The scale of 5 applies only to the visual child; the body and its lock-on node keep
            // scale 1.
            visual.transform.localScale = new Vector3(5f, 5f, 5f);
            Visual(visual, name);
            visual.AddComponent<OrbitNodeVisualRotation>().RPM = spin;

            GameObject lockOn = Child(planet, name + "LockOn");
            lockOn.AddComponent<OrbitLandingNode>();

            // Added after its children exist, so every reference set below points at a built
            // object.
            PlanetOrbitNode node = planet.AddComponent<PlanetOrbitNode>();
            node.UseGlobalRings = true;
            node.DrawPlanetOrbit = true;
            node.DrawPlayerOrbit = true;
            node.PlanetOrbitRing = rings.PlanetOrbitRing;
            node.PlayerOrbitRing = rings.PlayerOrbitRing;
            node.RotationPivot = pivot;
            node.VisualNodeGO = visual;
            node.PlayerLockOnNode = lockOn;
            node.OrbitSpeed = orbitSpeed;
            node.RotationSpeed = spin;
        }

        // The turret's up axis faces the RestPoint; its cone is FieldOfView.angle wide.
        static void BuildTurret()
        {
            GameObject go = Root("LaserTurret", TurretPos);
            // dir = RestPos - TurretPos = (-22, -22). Atan2 gives -135 deg, and minus 90 gives
            // -225 deg, which equals 135 deg. That turns local up to about (-0.71, -0.71),
            // south-west towards the RestPoint.
            go.transform.rotation = FaceTowards(TurretPos, RestPos);
            LaserTurret turret = go.AddComponent<LaserTurret>();

            GameObject visual = Child(go, "TurretVisual");
            Visual(visual, "Turret");
            GameObject pivot = Child(visual, "TurretPivot");
            // The laser slot sits 1.5 up on the pivot, so it turns with the pivot, not only with
            // the root.
            GameObject slot = Child(pivot, "TurretLaserSlot", new Vector3(0f, 1.5f, 0f));
            GameObject hit = Child(visual, "TurretHit");
            hit.tag = "LaserTurret";
            // The hit collider is on a tagged child under the visual, and LaserTurretT links it
            // back to the turret script on the root.
            hit.AddComponent<LaserTurretT>().LaserTurret = turret;
            Sphere(hit, 1.5f);

            turret.TurretVisual = visual;
            turret.TurretPivot = pivot.transform;
            turret.LaserSlot = slot.transform;
            // The cone is a child of the root, 120 wide with radius 10, and keeps the root's fixed
            // heading.
            turret.Fov = FieldOfViewObject(go, "TurretFov", 120f, 10f);
        }

        static void BuildDepot()
        {
            GameObject go = Root("EnergyDepot", DepotPos);
            EnergyDepot depot = go.AddComponent<EnergyDepot>();
            GameObject visual = Child(go, "DepotVisual");
            Visual(visual, "EnergyDepot");
            GameObject hit = Child(visual, "DepotHit");
            hit.tag = "EnergyDepot";
            // As with the turret, the tagged hit child points back to the depot script on the
            // root.
            hit.AddComponent<EnergyDepotT>().EnergyDepot = depot;
            Sphere(hit, 2f);
            depot.DepotVisual = visual;
        }

        static void BuildChargeTower()
        {
            GameObject go = Root("ChargeTower", TowerPos);
            Visual(Child(go, "TowerVisual"), "ChargeTower");
            GameObject rotation = Child(go, "TowerRotation");
            // TowerCircle sits beside TowerRotation, not under it, so it does not follow that
            // object.
            ParticleSystem circle = Child(go, "TowerCircle").AddComponent<ParticleSystem>();
            ChargeTower tower = go.AddComponent<ChargeTower>();
            tower.RotationGO = rotation;
            // The bolt is parented to TowerRotation, so it moves with that object.
            tower.LightningGO = LightningBolt(rotation, "TowerLightning");
            tower.TowerCircle = circle;
            tower.TowerCircleEnabled = true;
        }

        // An inactive lightning bolt; the tower or manager turns it on while it is locked.
        static GameObject LightningBolt(GameObject parent, string name)
        {
            // LightningObject is added before the object is deactivated.
            GameObject go = Child(parent, name);
            go.AddComponent<LightningObject>();
            go.SetActive(false);
            return go;
        }

        // A field-of-view cone: MeshFilter + MeshRenderer + FieldOfView (cAngle is half of angle).
        static FieldOfView FieldOfViewObject(GameObject parent, string name, float angle, float radius)
        {
            GameObject go = Child(parent, name);
            // The material is named after the object, such as "TurretFov" or "UfoFov", and
            // FieldOfView gets the renderer's material.
            MeshRenderer mr = Visual(go, name);
            FieldOfView fov = go.AddComponent<FieldOfView>();
            fov.angle = angle;
            fov.radius = radius;
            fov.material = mr.material;
            return fov;
        }

        static void BuildServices()
        {
            // Three service roots at the origin, one component each.
            Root("F3DTime", Vector3.zero).AddComponent<F3DTime>();
            Root("PlaylistController", Vector3.zero).AddComponent<PlaylistController>();
            Root("MasterAudioPreset", Vector3.zero).AddComponent<MasterAudioPreset>();

            // Eases its material's _TintColor from color to colorTo and back.
            GameObject anim = Root("TestAnimColor", TestAnimPos);
            MeshRenderer mr = Visual(anim, "TestAnimColor");
            TestAnimColor test = anim.AddComponent<TestAnimColor>();
            test.color = new Color(1f, 1f, 1f, 1f);
            test.colorTo = new Color(0f, 0.5f, 1f, 0.25f);
            // The tint starts at color, so the material begins at the first end of the ease.
            // AnimMaterial is the renderer's material.
            mr.material.SetColor("_TintColor", test.color);
            test.AnimMaterial = mr.material;
        }

        // The five pools and their inactive templates.
        static void BuildPools()
        {
            // Each pool is created by name through PoolManager.Pools and filled with Template
            // objects. These never join roots, so Build never activates them.
            SpawnPool pickups = PoolManager.Pools.Create("Pickups");
            // The regular pickup's object is named "Pickup" but tagged "RegularPickup".
            GameObject pickup = Template("Pickup", "RegularPickup");
            Visual(pickup, "Pickup");
            pickup.AddComponent<Pickup>();
            pickups.AddPrefab(pickup.transform);

            pickups.AddPrefab(BonusPickup<EnergyPickup>("EnergyPickup"));
            pickups.AddPrefab(BonusPickup<WarpEnergyPickup>("WarpEnergyPickup"));

            // PickupGlow is an empty, untagged template.
            pickups.AddPrefab(Template("PickupGlow", null).transform);

            // Effects that nothing in the game despawns carry nothing.
            SpawnPool explosions = PoolManager.Pools.Create("Explosions");
            // Five explosion templates, all empty and untagged.
            foreach (string name in new[] { "WFXM_Explosion", "WFXM_Explosion Simple", "WFXM_Explosion Small", "BigBoom", "UfoExplosion" })
            {
                explosions.AddPrefab(Template(name, null).transform);
            }

            SpawnPool projectiles = PoolManager.Pools.Create("Projectiles");
            // Both projectile templates share the "LaserProjectile" tag and differ in name,
            // material and LaserType.
            projectiles.AddPrefab(Projectile("LaserProjectile", LaserType.PlayerBlue).transform);
            projectiles.AddPrefab(Projectile("LaserProjectileAlien", LaserType.UfoRed).transform);
            // The impacts carry only LaserImpactDespawn, with a 0.5 delay.
            projectiles.AddPrefab(Impact("LaserImpact").transform);
            projectiles.AddPrefab(Impact("LaserImpactAlien").transform);

            SpawnPool mines = PoolManager.Pools.Create("Mines");
            GameObject mineGo = Template("Mine", "Mine");
            Visual(mineGo, "Mine");
            Mine mine = mineGo.AddComponent<Mine>();
            GameObject mineArea = Child(mineGo, "MineArea");
            Visual(mineArea, "MineArea");
            mine.MineArea = mineArea;
            // The mine's radius 1 collider is on the root; MineArea is a visual child the Mine
            // script holds.
            Sphere(mineGo, 1f);
            mines.AddPrefab(mineGo.transform);

            SpawnPool ufos = PoolManager.Pools.Create("Ufos");
            GameObject ufoGo = Template("Ufo", "Ufo");
            Ufo ufo = ufoGo.AddComponent<Ufo>();
            ufo.UfoModel = Child(ufoGo, "UfoModel");
            Visual(ufo.UfoModel, "Ufo");
            ufo.DetectionArea = Child(ufoGo, "DetectionArea");
            Visual(ufo.DetectionArea, "UfoDetectionArea");
            // The laser slot sits 1.5 up the UFO's local y. Its cone is 90 wide with radius 11,
            // and its root collider has radius 1.5.
            ufo.LaserSlot = Child(ufoGo, "UfoLaserSlot", new Vector3(0f, 1.5f, 0f)).transform;
            ufo.Fov = FieldOfViewObject(ufoGo, "UfoFov", 90f, 11f);
            Sphere(ufoGo, 1.5f);
            ufos.AddPrefab(ufoGo.transform);
        }

        // An inactive root used only as a pool template (never activated, never in the scene's play).
        static GameObject Template(string name, string tag)
        {
            // Built with new GameObject, not through Root, so it never enters roots and stays
            // inactive.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            // A null tag leaves the default tag, as for the explosions, PickupGlow and the
            // impacts.
            if (tag != null)
            {
                go.tag = tag;
            }
            return go;
        }

        // An energy or warp pickup template: its script, a trigger sphere and a spinning model, tagged with its name.
        static Transform BonusPickup<T>(string name) where T : Component
        {
            // The name serves as tag, material and model prefix: "EnergyPickup" gives the tag
            // "EnergyPickup", the material "EnergyPickup" and a child "EnergyPickupModel".
            GameObject go = Template(name, name);
            Visual(go, name);
            go.AddComponent<T>();
            Sphere(go, 1f);
            GameObject model = Child(go, name + "Model");
            Visual(model, name + "Model");
            model.AddComponent<PickupSpin>();
            return go.transform;
        }

        static GameObject Projectile(string name, LaserType type)
        {
            // Every projectile is tagged "LaserProjectile" whatever its name.
            GameObject go = Template(name, "LaserProjectile");
            Visual(go, name);
            LaserProjectile projectile = go.AddComponent<LaserProjectile>();
            projectile.LaserType = type;
            Sphere(go, 0.5f);
            return go;
        }

        static GameObject Impact(string name)
        {
            GameObject go = Template(name, null);
            // Each impact despawns after a delay of 0.5.
            go.AddComponent<LaserImpactDespawn>().DespawnDelay = 0.5f;
            return go;
        }
    }
}
