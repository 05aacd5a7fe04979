// Level scene: the UI camera, the HUD with its labels, indicators, joystick and rings, the menus it
// finds by name, the two notifications and the tutorial.
using TMPro;
using UnityEngine;

namespace Host
{
    public static partial class LevelSceneBuilder
    {
        /// <summary>
        /// Holds the HUDController, so Build can attach the camera controller and hand the HUD to
        /// BuildWorld, which reads its two ring pairs.
        /// </summary>
        sealed class Ui
        {
            public HUDController Hud;
        }

        // The UI lives far away from the play plane; nothing in it collides or renders.
        static readonly Vector3 UiRootPos = new Vector3(10000f, 10000f, 0f);

        /// <summary>
        /// Everything here hangs under one "UI Root" far from play, so it all stays inactive until
        /// Build activates that root. The root holds an orthographic camera, the HUD, the menus,
        /// two notifications and the tutorial. The mission receives its timer object and objectives
        /// text along the way.
        /// </summary>
        static Ui BuildUi(MissionController mission)
        {
            GameObject uiRoot = Root("UI Root", UiRootPos);

            // Ten units behind the root on local z, facing along +z towards the UI.
            GameObject uiCamGo = Child(uiRoot, "UICamera", new Vector3(0f, 0f, -10f));
            uiCamGo.tag = "UICamera";
            Camera uiCam = uiCamGo.AddComponent<Camera>();
            uiCam.orthographic = true;
            // An orthographic size of 1 makes the view 2 units tall, from -1 to 1 about the
            // camera.
            uiCam.orthographicSize = 1f;
            uiCam.nearClipPlane = 0.1f;
            uiCam.farClipPlane = 1000f;

            GameObject hudGo = Child(uiRoot, "HUD");
            hudGo.tag = "HUDController";
            HUDController hud = hudGo.AddComponent<HUDController>();
            hud.StartCameraShakeAt = 0.6f;
            hud.CameraShakeForce = new Vector3(1.5f, 1.5f, 1.5f);
            hud.ShakeIntensity = 0.05f;
            hud.clampBorderSize = 0.3f;
            // Each OrbitRing pairs the orbit ring drawn around the body with the landing ring the
            // player locks into, and BuildPlanets passes them to every PlanetOrbitNode. The
            // landing radii of 8 for planets and 5 for the satellite match the layout.
            hud.PlanetRing = new OrbitRing
            {
                PlanetOrbitRing = MakeRing("PlanetOrbitRing", 2f, 1f, 0.15f, 10f, new Color(0.4f, 0.6f, 1f, 0.5f)),
                PlayerOrbitRing = MakeRing("PlanetLandingRing", 1f, 0.6f, 0.3f, 8f, new Color(0f, 1f, 1f, 0.8f)),
            };
            hud.SatelliteRing = new OrbitRing
            {
                PlanetOrbitRing = MakeRing("SatelliteOrbitRing", 1.5f, 1f, 0.1f, 10f, new Color(0.4f, 0.6f, 1f, 0.4f)),
                PlayerOrbitRing = MakeRing("SatelliteLandingRing", 0.8f, 0.5f, 0.25f, 5f, new Color(0f, 1f, 0.6f, 0.8f)),
            };

            // The panel holding the in-game HUD (faded by HideUi / ShowUi).
            GameObject windows = Child(hudGo, "WindowsPanel");
            // Score, energy, warp energy, the powerup button, both indicators and the timer sit
            // under this one panel.
            hud.WindowsPannel = windows.AddComponent<UIPanel>();
            hud.ScoreLabel = Label(windows, "ScoreLabel", "0");
            hud.EnergyLabel = Label(windows, "EnergyLabel", "0");
            hud.WarpEnergyLabel = Label(windows, "WarpEnergyLabel", "0");
            GameObject powerup = Child(windows, "PowerupButton");
            powerup.AddComponent<UISprite>();
            hud.PowerupGO = powerup;
            hud.PowerupNR = Label(powerup, "PowerupNR", "0");
            // Both indicators start at alpha 0; the exit indicator carries an orange tint.
            hud.PlanetIndicator = SpriteObject(windows, "PlanetIndicator", new Color(1f, 1f, 1f, 0f));
            hud.ExitIndicator = SpriteObject(windows, "ExitIndicator", new Color(1f, 0.6f, 0f, 0f));
            GameObject timer = SpriteObject(windows, "Timer", Color.white);
            // The timer label is a child of the timer sprite, and MissionController holds only the
            // sprite object.
            Label(timer, "TimerLabel", "00:00");
            mission.TimerGO = timer;

            GameObject joystickGo = Child(hudGo, "Joystick");
            EasyJoystick joystick = joystickGo.AddComponent<EasyJoystick>();
            joystick.areaColor = Color.white;
            joystick.touchColor = Color.white;
            hud.Joystick = joystick;

            // Menus found by name at HUDController.Start: active, parked 1000 above their spot;
            // the overlay parked at (0, 2000, 0) and transparent.
            GameObject overlay = SpriteObject(uiRoot, "PauseOverlay", new Color(0f, 0f, 0f, 0f));
            // SpriteObject placed the overlay at the root's origin, so it is moved afterwards to
            // 2000, twice the height of the menus.
            overlay.transform.localPosition = new Vector3(0f, 2000f, 0f);
            Menu(uiRoot, "PauseMenu");
            Menu(uiRoot, "LevelFailedMenu");
            GameObject winMenu = Menu(uiRoot, "LevelWinMenu");
            // The win screen's four fields are TextMeshPro 3D text components, not UILabels.
            WinScreen win = winMenu.AddComponent<WinScreen>();
            win.ScoreTitle = Text3D(winMenu, "ScoreTitle");
            win.ScoreNr = Text3D(winMenu, "ScoreNr");
            win.CreditsNr = Text3D(winMenu, "CreditsNr");
            win.ExpNr = Text3D(winMenu, "ExpNr");
            Menu(uiRoot, "SelectTutorialMenu");
            GameObject objectives = Menu(uiRoot, "MissionObjectivesMenu");
            GameObject missionText = Child(objectives, "MissionText");
            // The objectives text is a TextMeshProUGUI, unlike the 3D TextMeshPro on the win
            // screen.
            mission.MissionText = missionText.AddComponent<TextMeshProUGUI>();

            // Notifications on their own objects: they cancel every tween of their GameObject.
            GameObject warningGo = Child(uiRoot, "EnergyWarning");
            // Both notifications share one shape: a label plus an upper and a lower background
            // sprite, each on its own child. SpriteObject returns the GameObject, so the sprites
            // are fetched with GetComponent.
            EnergyWarningNotification warning = warningGo.AddComponent<EnergyWarningNotification>();
            warning.Text = Label(warningGo, "EnergyWarningText", "LOW ENERGY");
            warning.UpBg = SpriteObject(warningGo, "EnergyWarningUpBg", Color.white).GetComponent<UISprite>();
            warning.DownBg = SpriteObject(warningGo, "EnergyWarningDownBg", Color.white).GetComponent<UISprite>();

            GameObject completeGo = Child(uiRoot, "MissionCompleteBanner");
            GameCompleteNotification complete = completeGo.AddComponent<GameCompleteNotification>();
            complete.Text = Label(completeGo, "MissionCompleteText", "MISSION COMPLETE");
            complete.UpBg = SpriteObject(completeGo, "MissionCompleteUpBg", Color.white).GetComponent<UISprite>();
            complete.DownBg = SpriteObject(completeGo, "MissionCompleteDownBg", Color.white).GetComponent<UISprite>();

            // The tutorial comes last under the UI root.
            BuildTutorial(uiRoot);

            return new Ui { Hud = hud };
        }

        // TutorialManager with every step widget (inactive, transparent) and marker under an
        // inactive TutorialRoot carrying a UIPanel.
        static void BuildTutorial(GameObject uiRoot)
        {
            // Every step and marker is built under the manager's object.
            GameObject tmGo = Child(uiRoot, "TutorialManager");
            TutorialManager tm = tmGo.AddComponent<TutorialManager>();
            tm.TransitionTime = 1f;

            GameObject root = Child(tmGo, "TutorialRoot");
            root.AddComponent<UIPanel>();
            // The root is inactive, and each step under it is inactive too, so activating the root
            // alone shows no step.
            root.SetActive(false);
            tm.TutorialRoot = root;

            // Each step gets its own fields, State1 to State11 plus State6_1. Their markers are
            // plain objects, progress bars or labels, and the labels start with text such as
            // "999", "0" or "00:0".
            tm.State1 = Step(root, "State1");
            tm.State2 = Step(root, "State2");

            tm.State3 = Step(root, "State3");
            tm.State3M1 = Child(tm.State3.gameObject, "State3M1");
            tm.State3M2 = Child(tm.State3.gameObject, "State3M2");

            tm.State4 = Step(root, "State4");
            tm.State4M1 = Bar(tm.State4.gameObject, "State4M1");
            tm.State4M2 = Bar(tm.State4.gameObject, "State4M2");
            tm.State4M3 = Child(tm.State4.gameObject, "State4M3");

            tm.State5 = Step(root, "State5");
            tm.State5M1 = Bar(tm.State5.gameObject, "State5M1");
            tm.State5M2 = Child(tm.State5.gameObject, "State5M2");
            tm.State5M3 = Label(tm.State5.gameObject, "State5M3", "999");

            tm.State6 = Step(root, "State6");
            tm.State6M1 = Bar(tm.State6.gameObject, "State6M1");
            tm.State6M2 = Label(tm.State6.gameObject, "State6M2", "999");

            tm.State6_1 = Step(root, "State6_1");
            tm.State6_1M1 = Child(tm.State6_1.gameObject, "State6_1M1");
            tm.State6_1M2 = Bar(tm.State6_1.gameObject, "State6_1M2");
            tm.State6_1M3 = Bar(tm.State6_1.gameObject, "State6_1M3");
            tm.State6_1M4 = Label(tm.State6_1.gameObject, "State6_1M4", "0");
            tm.State6_1M5 = Label(tm.State6_1.gameObject, "State6_1M5", "0");

            tm.State7 = Step(root, "State7");
            tm.State7M1 = Bar(tm.State7.gameObject, "State7M1");
            tm.State7M2 = Label(tm.State7.gameObject, "State7M2", "00:0");

            tm.State8 = Step(root, "State8");
            tm.State8M1 = Child(tm.State8.gameObject, "State8M1");
            tm.State8M2 = Child(tm.State8.gameObject, "State8M2");

            tm.State9 = Step(root, "State9");
            tm.State10 = Step(root, "State10");

            tm.State11 = Step(root, "State11");
            tm.State11M1 = Child(tm.State11.gameObject, "State11M1");
        }

        /// <summary>
        /// The material is created by name and tinted with color, and the same color goes into
        /// Colors.MainColor, so both start equal. For PlanetLandingRing: segment 1, gap 0.6, width
        /// 0.3, radius 8, cyan at alpha 0.8.
        /// </summary>
        static Ring MakeRing(string materialName, float segment, float gap, float width, float radius, Color color)
        {
            Material material = new Material(materialName);
            material.SetColor("_TintColor", color);
            return new Ring
            {
                RingSegmentLength = segment,
                RingGapLength = gap,
                RingWidth = width,
                Radius = radius,
                Colors = new RingColors { MainColor = color },
                RingMaterial = material,
            };
        }

        /// <summary>
        /// Creates a child with a UILabel holding the start text, and returns the label rather than
        /// the object.
        /// </summary>
        static UILabel Label(GameObject parent, string name, string text)
        {
            UILabel label = Child(parent, name).AddComponent<UILabel>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// Returns the GameObject, so callers that need the sprite use
        /// GetComponent&lt;UISprite&gt;.
        /// </summary>
        static GameObject SpriteObject(GameObject parent, string name, Color color)
        {
            GameObject go = Child(parent, name);
            UISprite sprite = go.AddComponent<UISprite>();
            sprite.color = color;
            return go;
        }

        static GameObject Menu(GameObject parent, string name)
        {
            // Every menu starts 1000 above the UI root's origin and carries its own UIPanel.
            GameObject go = Child(parent, name, new Vector3(0f, 1000f, 0f));
            go.AddComponent<UIPanel>();
            return go;
        }

        static TextMeshPro Text3D(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<TextMeshPro>();
        }

        // A tutorial step: a transparent widget on an inactive object.
        static UIWidget Step(GameObject parent, string name)
        {
            // The sprite is returned as its base type UIWidget. Alpha 0 is set before the object
            // is deactivated.
            GameObject go = Child(parent, name);
            UISprite sprite = go.AddComponent<UISprite>();
            sprite.alpha = 0f;
            go.SetActive(false);
            return sprite;
        }

        /// <summary>
        /// Returns the bar itself; the object is a plain child with no other component.
        /// </summary>
        static UIProgressBar Bar(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<UIProgressBar>();
        }
    }
}
