// Level scene: the player ship (PlayerController, PlayerOrbitManager, its effects and the six ship
// models) and the cameras (main camera with CameraFollow / CameraShake / CameraController and the
// intro's warp objects).
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

namespace Host
{
    public static partial class LevelSceneBuilder
    {
        /// <summary>
        /// Carries what BuildCameras makes back to Build, which gives Controller to the HUD and the
        /// other five members to IntroManager.
        /// </summary>
        sealed class CameraRig
        {
            public CameraFollow Follow;
            public CameraController Controller;
            public GameObject IntroObjects;
            public SgtWrappedStarfield Clouds;
            public SgtWrappedStarfield WarpStars;
            /// <summary>
            /// The tunnel renderer's material, whose tint BuildCameras has already set to white at
            /// alpha 0.
            /// </summary>
            public Material WarpTunnelMat;
        }

        // Weapon slots (local positions on the model) of ships 1 to 6.
        static readonly Vector3[][] WeaponSlotPositions =
        {
            new[] { new Vector3(0f, 1.2f, 0f) },
            new[] { new Vector3(-0.4f, 1f, 0f), new Vector3(0.4f, 1f, 0f) },
            new[] { new Vector3(-0.4f, 1f, 0f), new Vector3(0.4f, 1f, 0f) },
            new[] { new Vector3(-0.5f, 0.9f, 0f), new Vector3(0.5f, 0.9f, 0f) },
            new[] { new Vector3(0f, 1.2f, 0f), new Vector3(-0.5f, 0.9f, 0f), new Vector3(0.5f, 0.9f, 0f) },
            new[] { new Vector3(0f, 1.2f, 0f), new Vector3(-0.5f, 0.9f, 0f), new Vector3(0.5f, 0.9f, 0f) },
        };

        /// <summary>
        /// Builds the ship as a root, so it stays inactive until Build ends. The root gets
        /// PlayerController, PlayerOrbitManager and a radius 1 sphere collider, and every effect
        /// hangs under it as a child that starts hidden, disabled or idle. The controller is
        /// returned for the cameras and IntroManager.
        /// </summary>
        static PlayerController BuildPlayer()
        {
            // Placed at EntryPoint and turned towards StartPoint: the intro copies the position only.
            GameObject go = Root("Player", EntryPos);
            // dir = StartPos - EntryPos = (0, 402, 0); Atan2 gives 90 deg, and 90 - 90 = 0, so the
            // rotation is the identity and local up already points at StartPoint.
            go.transform.rotation = FaceTowards(EntryPos, StartPos);
            go.tag = "Player";
            PlayerController pc = go.AddComponent<PlayerController>();
            go.AddComponent<PlayerOrbitManager>();
            Sphere(go, 1f);
            // The ship starts in FreeRoam, moving forward.
            pc.PlayerState = PlayerState.FreeRoam;
            pc.PlayerMovementState = PlayerMovementState.MoveForward;

            // The banking visual, found by name, holding the six ship models.
            GameObject rocket = Child(go, "RocketVisual");
            // All six models are built under the one RocketVisual. Each ShipModel call picks its
            // weapon slot layout by id: R1 gets one slot, R2 to R4 two, and R5 and R6 three.
            pc.R1 = ShipModel(rocket, 1);
            pc.R2 = ShipModel(rocket, 2);
            pc.R3 = ShipModel(rocket, 3);
            pc.R4 = ShipModel(rocket, 4);
            pc.R5 = ShipModel(rocket, 5);
            pc.R6 = ShipModel(rocket, 6);

            // Three units ahead of the ship along its local up; its renderer starts disabled.
            GameObject directionLine = Child(go, "DirectionLine", new Vector3(0f, 3f, 0f));
            Visual(directionLine, "DirectionLine").enabled = false;

            GameObject grid = Child(go, "SpaceTimeGrid");
            SgtSpacetime spacetime = grid.AddComponent<SgtSpacetime>();
            // Brightness 0 and a disabled grid mesh keep the grid unseen at start.
            spacetime.Brightness = 0f;
            Visual(Child(grid, "SpaceTimeGridMesh"), "SpaceTimeGrid").enabled = false;
            pc.SpaceTimeGrid = grid;

            GameObject forceField = Child(go, "ForceField");
            Forcefield_Mobile shield = forceField.AddComponent<Forcefield_Mobile>();
            shield.mat = new Material("ForceField");
            // The shield gets a fresh material with _Static set to 0 before the field holds it.
            shield.mat.SetFloat("_Static", 0f);
            pc.ForceFieldGO = forceField;
            pc.ForceField = shield;

            GameObject stars = Child(go, "StarsBoost");
            SgtEllipticalStarfield starfield = stars.AddComponent<SgtEllipticalStarfield>();
            starfield.StretchScale = 0.3f;
            starfield.StretchToObservers = false;
            pc.StarsBoost = starfield;

            // The thrusters sit one unit behind the ship on local -y, with the side emitters half
            // a unit to either side; all three emitters and the light start off.
            GameObject thrusters = Child(go, "Thrusters", new Vector3(0f, -1f, 0f));
            // Thruster is created with new and filled with references, not added as a component.
            Thruster thruster = new Thruster();
            thruster.ThrusterParticles = Child(thrusters, "ThrusterMain").AddComponent<ParticleEmitter>();
            thruster.ThrusterLeft = Child(thrusters, "ThrusterLeft", new Vector3(-0.5f, 0f, 0f)).AddComponent<ParticleEmitter>();
            thruster.ThrusterRight = Child(thrusters, "ThrusterRight", new Vector3(0.5f, 0f, 0f)).AddComponent<ParticleEmitter>();
            thruster.ThrusterParticles.emit = false;
            thruster.ThrusterLeft.emit = false;
            thruster.ThrusterRight.emit = false;
            thruster.ThrusterLight = Child(thrusters, "ThrusterLight").AddComponent<Light>();
            thruster.ThrusterLight.enabled = false;
            pc.Thruster = thruster;

            // The trail starts from the same tail point as the thrusters and emits from the start.
            Trail trail = Child(go, "PlayerTrail", new Vector3(0f, -1f, 0f)).AddComponent<Trail>();
            trail.Emit = true;
            pc.PlayerTrail = trail;

            pc.PlayerRadar = Child(go, "PlayerRadar").AddComponent<ParticleSystem>();

            GameObject radarCircle = Child(go, "RadarCircle");
            Visual(radarCircle, "RadarCircle");
            // Added after Visual, so the MeshFilter and MeshRenderer already exist on the object.
            radarCircle.AddComponent<BuildCircleMesh>();
            pc.RadarCircle = radarCircle;

            GameObject radarCone = Child(go, "RadarCone");
            Visual(radarCone, "RadarCone");
            pc.RadarCone = radarCone;

            GameObject warpIn = Child(go, "WarpIn");
            Visual(warpIn, "WarpIn");
            // The warp-in effect starts inactive.
            warpIn.SetActive(false);
            pc.WarpIn = warpIn;

            return pc;
        }

        // Ship model n: a renderer with its normal and dissolve materials, one engine light and the
        // weapon slots (the projectiles fly along the slot's up).
        static ShipUIModel ShipModel(GameObject rocket, int shipId)
        {
            // Names follow the id. Ship 4 gives the object "R4Model", the material "R4" and the
            // dissolve material "R4Disolve".
            GameObject root = Child(rocket, "R" + shipId + "Model");
            MeshRenderer mesh = Visual(root, "R" + shipId);
            ParticleSystem engineLight = Child(root, "EngineLight", new Vector3(0f, -1f, 0f)).AddComponent<ParticleSystem>();

            // Ids 1 to 6 index rows 0 to 5; any other id throws IndexOutOfRangeException.
            Vector3[] slotPositions = WeaponSlotPositions[shipId - 1];
            Transform[] slots = new Transform[slotPositions.Length];
            for (int i = 0; i < slots.Length; i++)
            {
                // The slots are parented to the model root, so they move and bank with that model
                // only.
                slots[i] = Child(root, "WeaponSlot" + (i + 1), slotPositions[i]).transform;
            }

            return new ShipUIModel
            {
                ModelRoot = root,
                EngineLights = new[] { engineLight },
                ShipUiMats = new[]
                {
                    new ShipUiMats
                    {
                        // NormalMaterial reads the material Visual assigned, so the renderer has
                        // two separate materials to switch between.
                        ShipMesh = mesh,
                        NormalMaterial = mesh.material,
                        DisolveMaterial = new Material("R" + shipId + "Disolve"),
                    },
                },
                WeaponSlots = slots,
                ShipWeaponType = ShipWeaponType.BlueLaser,
            };
        }

        /// <summary>
        /// Builds the main camera as a root with CameraShake, CameraFollow and CameraController,
        /// which share the distance 35 and the tilt -45. The intro's warp objects hang under the
        /// camera, and all the pieces return as a CameraRig.
        /// </summary>
        static CameraRig BuildCameras(PlayerController player)
        {
            const float distance = 35f;
            const float tilt = -45f;
            Quaternion view = Quaternion.Euler(tilt, 0f, 0f);

            // The offset (0, 0, -35), turned -45 deg about x, is (0, -24.75, -24.75). The camera
            // therefore starts at about (0, -544.75, -24.75), 35 units back from EntryPos along
            // its own view, looking at it.
            GameObject go = Root("Main Camera", EntryPos + view * new Vector3(0f, 0f, -distance));
            go.transform.rotation = view;
            go.tag = "MainCamera";
            Camera cam = go.AddComponent<Camera>();
            cam.fieldOfView = 60f;
            cam.nearClipPlane = 0.3f;
            cam.farClipPlane = 2000f;
            go.AddComponent<CameraShake>();

            CameraFollow follow = go.AddComponent<CameraFollow>();
            // The camera starts aimed at EntryPos, where BuildPlayer put the ship.
            follow.LookAt = EntryPos;
            follow.Smoothing = true;
            follow.MoveDampening = 5f;
            follow.Distance = distance;
            follow.MinDistance = 10f;
            // Distance 35 equals MaxDistance, so the camera starts fully out. ZoomOutValue 35,
            // ZoomInValue 20 and WinZoom 15 all lie within 10 to 35.
            follow.MaxDistance = 35f;
            follow.ZoomDampening = 5f;
            follow.Rotation = 0f;
            follow.RotationDampening = 5f;
            follow.Tilt = tilt;
            follow.MinTilt = -65f;
            follow.MaxTilt = -10f;
            // The tilt range of -65 to -10 holds the starting -45, and its lower end equals
            // WinTilt -65.
            follow.TiltDampening = 5f;
            follow.LookAtHeightOffset = 0f;
            follow.CameraRadius = 1f;

            CameraController controller = go.AddComponent<CameraController>();
            controller.CameraFollow = follow;
            controller.Player = player;
            controller.ZoomInValue = 20f;
            controller.ZoomOutValue = 35f;
            controller.ZoomTime = 0.5f;
            controller.Tilt = -45f;
            controller.WinZoom = 15f;
            controller.WinTilt = -65f;

            // The warp objects of the intro, in front of the camera; IntroManager shows them.
            GameObject introObjects = Child(go, "IntroObjects", new Vector3(0f, 0f, 20f));
            // The warp objects sit 20 units ahead of the camera on its local forward, so they
            // travel with it.
            SgtWrappedStarfield clouds = Child(introObjects, "Clouds").AddComponent<SgtWrappedStarfield>();
            clouds.Brightness = 1f;
            SgtWrappedStarfield warpStars = Child(introObjects, "WarpStars").AddComponent<SgtWrappedStarfield>();
            warpStars.StretchScale = 1f;
            MeshRenderer tunnel = Visual(Child(introObjects, "WarpTunnel"), "WarpTunnel");
            // Alpha 0 makes the tunnel start invisible. The tint is set on the same material that
            // is returned as WarpTunnelMat.
            tunnel.material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0f));
            // Stays inactive even after the camera root is activated.
            introObjects.SetActive(false);

            return new CameraRig
            {
                Follow = follow,
                Controller = controller,
                IntroObjects = introObjects,
                Clouds = clouds,
                WarpStars = warpStars,
                WarpTunnelMat = tunnel.material,
            };
        }
    }
}
