// Builds the "Menu" scene: the objects, names, tags, components and wired fields that the menu scripts
// look up or are wired to (../shared/notes/menus.md, section 4), with plain values.
// Roots are created inactive, wired, then activated at the end (contract: "Scene builders").
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Host
{
    public static class MenuSceneBuilder
    {
        public static void Build()
        {
            // Ships are gathered by asking GlobalController for ids 1, 2, 3… and stopping at the
            // first id that returns null. The ids must therefore run without gaps: if GetShip(3)
            // is null, ship 4 and later are never listed. It also keeps list index = id − 1, which
            // BuildStore relies on when it reads ships[shipId - 1].
            GlobalController gc = Singleton<GlobalController>.Instance;
            List<Ship> ships = new List<Ship>();
            for (int id = 1; gc.GetShip(id) != null; id++)
            {
                ships.Add(gc.GetShip(id));
            }

            // Root always returns an inactive top-level object, so no Awake or OnEnable runs on
            // anything below until the activation steps at the end of Build.
            GameObject audioRoot = Root("MasterAudioPreset");
            audioRoot.AddComponent<MasterAudioPreset>();

            // The dialogs are built before the store because the options window reads its slider
            // values from gc. The main panel is built first too, because BuildStore needs its
            // MainMenu component to wire StoreProxy.MainMenu.
            GameObject dialogs = BuildDialogs(gc);
            GameObject mainMenu = BuildMainMenu();
            MainMenu mainMenuScript = mainMenu.GetComponent<MainMenu>();

            GameObject storePanel;
            // BuildStore makes two separate roots, "GameStore" and "Store Panel", and hands the
            // panel back through the out parameter. BuildAndroidStore can then find the product
            // labels under it, and Build can keep it closed at the end.
            GameObject gameStore = BuildStore(ships, mainMenuScript, out storePanel);
            GameObject androidStore = BuildAndroidStore(storePanel);
            // This cross-link can only be set once both roots exist, so it comes after both
            // builders have returned.
            gameStore.GetComponent<StoreProxy>().AndroidStoreManager = androidStore.GetComponent<AndroidStoreManager>();

            GameObject tapJoy = Root("TapJoyStore");
            tapJoy.AddComponent<TapJoyGame>();

            // The zone map is given the main panel so that its "GoToMenu" handler can switch back
            // to it.
            GameObject zoneMap = BuildZoneMap(gc, mainMenu);
            GameObject techTree = BuildTechTree(ships);

            // Activation order: windows and the store objects first (AndroidStoreManager.Awake and
            // StorePanel.OnEnable find the active "GameStore"), then the main panel, whose OnEnable
            // selects the current ship.
            audioRoot.SetActive(true);
            dialogs.SetActive(true);
            gameStore.SetActive(true);
            androidStore.SetActive(true);
            tapJoy.SetActive(true);
            mainMenu.SetActive(true);

            // Panels that the game's menu buttons show stay closed, as when the menu opens; the user
            // opens them with `open`: "ZoneMap Panel" (MenuZonesManager.OnEnable then reads the zone
            // status), "TechTree Panel" (TechTreeManager.OnEnable then shows the selected ship, and its
            // nodes' Awake finds the panel active) and "Store Panel" (StorePanel.OnEnable then finds the
            // active "GameStore").
            zoneMap.SetActive(false);
            // Root already made these three panels inactive, so these calls only restate the
            // closed state after the activations above.
            techTree.SetActive(false);
            storePanel.SetActive(false);
        }

        // ---- main panel ----

        private static GameObject BuildMainMenu()
        {
            // MainMenu and MenuHeader live on the same panel object, and all six ship buttons are
            // children of it.
            GameObject panel = Root("MainMenu Panel");
            MainMenu mainMenu = panel.AddComponent<MainMenu>();
            panel.AddComponent<MenuHeader>();

            // There are always exactly six buttons with ship ids 1 to 6, however many ships
            // GlobalController returned. Their x positions run −500, −300, −100, 100, 300, 500 at
            // y = −200.
            GameObject[] buttons = new GameObject[6];
            for (int n = 1; n <= 6; n++)
            {
                GameObject button = Child(panel, "R" + n, new Vector3(-500f + 200f * (n - 1), -200f, 0f));
                MenuShipItem item = button.AddComponent<MenuShipItem>();
                item.ShipId = n;
                // Each button carries its own highlight child, for example "R3Active" under "R3".
                item.ActiveGo = Child(button, "R" + n + "Active");
                // The ship button's click, as its PlayMaker FSM does in the game: select this ship.
                PlayMakerFSM fsm = button.AddComponent<PlayMakerFSM>();
                // The handler is the SetShipActive method of this button's own MenuShipItem, so
                // each click acts on that button's ShipId.
                fsm.AddHandler("NGUI / ON CLICK", item.SetShipActive);
                buttons[n - 1] = button;
            }
            // The fields are filled by array position: buttons[0] is "R1", and so on through
            // buttons[5], which is "R6".
            mainMenu.R1 = buttons[0];
            mainMenu.R2 = buttons[1];
            mainMenu.R3 = buttons[2];
            mainMenu.R4 = buttons[3];
            mainMenu.R5 = buttons[4];
            mainMenu.R6 = buttons[5];

            Child(panel, "ShipInfo").AddComponent<MenuShipInfo>();
            return panel;
        }

        private static GameObject BuildDialogs(GlobalController gc)
        {
            GameObject dialogs = Root("Dialogs");
            dialogs.AddComponent<DialogController>();
            // A window's id is its 1-based position in this array, from ExitDlg = 1 to GeneralDlg
            // = 6. Reordering the names therefore changes both the ids and which window matches
            // DialogController.OPTIONS_DLG.
            string[] names = { "ExitDlg", "OptionsDlg", "RankingSelectDlg", "PurchaseConfirmDlg", "PurchaseExecutedDlg", "GeneralDlg" };
            for (int id = 1; id <= names.Length; id++)
            {
                GameObject window = Child(dialogs, names[id - 1]);
                window.AddComponent<UIWindow>().WindowId = id;
                if (id == DialogController.OPTIONS_DLG)
                {
                    // The options window holds the two volume sliders; windows stay active (UIWindow
                    // shows and hides them itself), so ApplySoundSettings finds the sliders.
                    Child(window, "SFXVolume").AddComponent<UISlider>().value = (float)gc.SfxVolume;
                    // The volumes are cast to float for the slider value. They are read once, at
                    // build time, from the same GlobalController that supplied the ships.
                    Child(window, "MusicVolume").AddComponent<UISlider>().value = (float)gc.MusicVolume;
                }
            }
            return dialogs;
        }

        // ---- store ----

        private static GameObject BuildStore(List<Ship> ships, MainMenu mainMenu, out GameObject storePanel)
        {
            GameObject gameStore = Root("GameStore");
            StoreProxy proxy = gameStore.AddComponent<StoreProxy>();
            proxy.MainMenu = mainMenu;

            // "Store Panel" is a separate root, not a child of "GameStore". Only the UIGrid under
            // it is handed to StoreProxy.
            storePanel = Root("Store Panel");
            storePanel.AddComponent<StorePanel>();
            GameObject grid = Child(storePanel, "ProductsGrid");
            proxy.ProductsGrid = grid.AddComponent<UIGrid>();

            // Title n names what StoreProxy sells as product n (PrePurchase / DoPurchase / ExecuteIAP).
            string[] titles = new string[16];
            // Product numbers run from 1 to 15, and index 0 is never used. That is why titles and
            // titleLabels have 16 slots.
            titles[1] = "5 power packs for 300 credits";
            titles[2] = "10 power packs for 500 credits";
            titles[3] = "50 exp for 600 credits";
            titles[4] = "100 exp for 1000 credits";
            titles[5] = "1000 exp for 10000 credits";
            titles[6] = "5000 credits";
            titles[7] = "50000 credits";
            titles[8] = "500000 credits";
            titles[9] = "Free credits (offer wall)";
            // Products 10 to 14 are tied to ships 2 to 6 by shipId = n − 8: product 10 is ship 2
            // and product 14 is ship 6. If the list holds fewer ships, for example 4, products 13
            // and 14 get the fallback names "Ship 5" and "Ship 6".
            for (int n = 10; n <= 14; n++)
            {
                int shipId = n - 8;
                string shipName = shipId <= ships.Count ? ships[shipId - 1].ShipName : "Ship " + shipId;
                titles[n] = "Ship " + shipName;
            }
            titles[15] = "Review the game: 500 exp and 100 credits";
            // Only products 1 to 5 get a price text here; index 0 is a placeholder. Every later
            // product, including the real-money ones passed to AndroidStoreManager, starts with an
            // empty price label.
            string[] prices = { null, "300 credits", "500 credits", "600 credits", "1000 credits", "10000 credits" };

            UILabel[] titleLabels = new UILabel[16];
            for (int n = 1; n <= 15; n++)
            {
                // Entries are stacked 100 apart downward, from product 1 at y = 0 to product 15 at
                // y = −1400.
                GameObject entry = Child(grid, "Product" + n, new Vector3(0f, -100f * (n - 1), 0f));
                // The child names "P{n}Title" and "P{n}Price" are the names BuildAndroidStore
                // searches for, for example "P6Price". Renaming them breaks that lookup.
                titleLabels[n] = Child(entry, "P" + n + "Title").AddComponent<UILabel>();
                titleLabels[n].text = titles[n];
                UILabel price = Child(entry, "P" + n + "Price").AddComponent<UILabel>();
                price.text = n < prices.Length ? prices[n] : "";
            }
            // Only titles 1 to 14 are wired to P*Title fields. Product 15 is reached only through
            // IAP15 below.
            proxy.P1Title = titleLabels[1];
            proxy.P2Title = titleLabels[2];
            proxy.P3Title = titleLabels[3];
            proxy.P4Title = titleLabels[4];
            proxy.P5Title = titleLabels[5];
            proxy.P6Title = titleLabels[6];
            proxy.P7Title = titleLabels[7];
            proxy.P8Title = titleLabels[8];
            proxy.P9Title = titleLabels[9];
            proxy.P10Title = titleLabels[10];
            proxy.P11Title = titleLabels[11];
            proxy.P12Title = titleLabels[12];
            proxy.P13Title = titleLabels[13];
            proxy.P14Title = titleLabels[14];

            // IAP5..IAP9 are the ship packs (SKUs iap_5..iap_9 = products 10..14); IAP15 the review.
            proxy.IAP5 = titleLabels[10].transform.parent.gameObject;
            // A title label's parent is its "Product{n}" entry, so IAP6 is the "Product11" object.
            proxy.IAP6 = titleLabels[11].transform.parent.gameObject;
            proxy.IAP7 = titleLabels[12].transform.parent.gameObject;
            proxy.IAP8 = titleLabels[13].transform.parent.gameObject;
            proxy.IAP9 = titleLabels[14].transform.parent.gameObject;
            proxy.IAP15 = titleLabels[15].transform.parent.gameObject;
            return gameStore;
        }

        private static GameObject BuildAndroidStore(GameObject storePanel)
        {
            GameObject root = Root("AndroidStoreManager");
            AndroidStoreManager manager = root.AddComponent<AndroidStoreManager>();
            // The price labels of the real-money products: iap_1..iap_3 are products 6..8, iap_5..iap_9
            // are products 10..14 (there is no iap_4 product).
            manager.Iap1Label = Find(storePanel, "P6Price").GetComponent<UILabel>();
            // Find walks the whole panel, inactive objects included. If a name were missing, Find
            // would return null and this GetComponent call would throw a NullReferenceException.
            manager.Iap2Label = Find(storePanel, "P7Price").GetComponent<UILabel>();
            manager.Iap3Label = Find(storePanel, "P8Price").GetComponent<UILabel>();
            manager.Iap5Label = Find(storePanel, "P10Price").GetComponent<UILabel>();
            manager.Iap6Label = Find(storePanel, "P11Price").GetComponent<UILabel>();
            manager.Iap7Label = Find(storePanel, "P12Price").GetComponent<UILabel>();
            manager.Iap8Label = Find(storePanel, "P13Price").GetComponent<UILabel>();
            manager.Iap9Label = Find(storePanel, "P14Price").GetComponent<UILabel>();
            // The GO fields receive whole product entries, not labels. They use the same mapping
            // as the labels above, so iap_1 is "Product6".
            manager.Iap1GO = Find(storePanel, "Product6");
            manager.Iap2GO = Find(storePanel, "Product7");
            manager.Iap3GO = Find(storePanel, "Product8");
            manager.Iap5GO = Find(storePanel, "Product10");
            manager.Iap6GO = Find(storePanel, "Product11");
            manager.Iap7GO = Find(storePanel, "Product12");
            manager.Iap8GO = Find(storePanel, "Product13");
            manager.Iap9GO = Find(storePanel, "Product14");
            return root;
        }

        // ---- zone map ----

        private static GameObject BuildZoneMap(GlobalController gc, GameObject mainMenu)
        {
            GameObject panel = Root("ZoneMap Panel");
            MenuZonesManager manager = panel.AddComponent<MenuZonesManager>();
            // "GoToMenu" (GoBack outside a zone), as the panel's PlayMaker FSM does: back to the main panel.
            PlayMakerFSM fsm = panel.AddComponent<PlayMakerFSM>();
            // The lambda captures both panels, so the FSM event closes this panel and re-enables
            // the main panel. That runs the main panel's OnEnable again.
            fsm.AddHandler("GoToMenu", () =>
            {
                panel.SetActive(false);
                mainMenu.SetActive(true);
            });

            // The camera flies +1000 on z into a zone (MenuZonesManager.CameraMoveToZone), so inside a
            // zone it sits at z = 0 and looks along +z at the nodes placed at z = 500.
            GameObject cameraObject = Child(panel, "ZoneCamera", new Vector3(0f, 0f, -1000f));
            // A far clip of 5000 covers the nodes at z = 500, whether the camera is at its start
            // of z = −1000 (1500 away) or inside a zone at z = 0.
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.fieldOfView = 60f;
            camera.nearClipPlane = 1f;
            camera.farClipPlane = 5000f;
            manager.ZoneCamera = camera;

            manager.StarSelector = Child(panel, "StarSelector");
            // The locked and free connector materials differ only in their _TintColor: red and
            // green, both at alpha 0.5.
            manager.ConnectorsMaterialLocked = TintMaterial("ConnectorsLocked", new Color(1f, 0.2f, 0.2f, 0.5f));
            manager.ConnectorsMaterialFree = TintMaterial("ConnectorsFree", new Color(0.2f, 1f, 0.4f, 0.5f));
            manager.ConnectorsSize = 2f;
            manager.SpacetimeGrid = Child(panel, "SpacetimeGrid").AddComponent<SgtSpacetime>();

            // Zones 1 to 3 are built in order. Each one gets its own "Zone{n}" child under the
            // panel and a back-reference to the same manager.
            manager.ZoneOne = BuildZone(gc, panel, manager, 1);
            manager.ZoneTwo = BuildZone(gc, panel, manager, 2);
            manager.ZoneThree = BuildZone(gc, panel, manager, 3);

            manager.ZoneSelectorTitle = Child(panel, "ZoneSelectorTitle", new Vector3(0f, 300f, 0f));
            // The three selectors sit at x = −400, 0 and 400. Only zones 2 and 3 get a status
            // text, and both start as red "Locked" rich text.
            manager.ZoneSelector1 = Child(panel, "ZoneSelector1", new Vector3(-400f, 0f, 0f));
            manager.ZoneSelector2 = Child(panel, "ZoneSelector2", new Vector3(0f, 0f, 0f));
            manager.ZoneSelector3 = Child(panel, "ZoneSelector3", new Vector3(400f, 0f, 0f));
            manager.ZoneStatus2 = Child(manager.ZoneSelector2, "ZoneStatus2").AddComponent<TextMeshPro>();
            manager.ZoneStatus2.text = "<#FF0000>Locked</color>";
            manager.ZoneStatus3 = Child(manager.ZoneSelector3, "ZoneStatus3").AddComponent<TextMeshPro>();
            manager.ZoneStatus3.text = "<#FF0000>Locked</color>";
            manager.ZoneSelectorNebula = Child(panel, "ZoneSelectorNebula");

            manager.StarInfo = Child(panel, "StarInfo", new Vector3(-400f, 0f, 0f));
            manager.ZoneInfo = Child(panel, "ZoneInfo", new Vector3(0f, 300f, 0f));
            manager.PlayBtn = Child(panel, "PlayBtn", new Vector3(400f, -250f, 0f));
            manager.MainMenuBtn = Child(panel, "MainMenuBtn", new Vector3(-550f, 300f, 0f));
            // MainMenuBtn and BackBtn share one position. BackBtn starts hidden, so only the
            // main-menu button shows at first.
            manager.BackBtn = Child(panel, "BackBtn", new Vector3(-550f, 300f, 0f));
            manager.BackBtn.SetActive(false);
            return panel;
        }

        private static MenuZone BuildZone(GlobalController gc, GameObject panel, MenuZonesManager manager, int zoneId)
        {
            // A zone object holds three groups (root, nebula and HUD) plus one clickable node per
            // level of that zone.
            GameObject zoneObject = Child(panel, "Zone" + zoneId);
            MenuZone zone = zoneObject.AddComponent<MenuZone>();
            zone.ZoneId = zoneId;
            zone.MenuZonesManager = manager;

            // Shown by MenuZone.ShowZone / ShowNebula / ShowHud when the camera enters the zone.
            zone.ZoneRoot = Child(zoneObject, "Zone" + zoneId + "Root");
            // All three groups start hidden, so nothing of a zone shows until the camera enters
            // it.
            zone.ZoneRoot.SetActive(false);
            zone.NebulaGo = Child(zoneObject, "Zone" + zoneId + "Nebula");
            zone.NebulaGo.SetActive(false);
            zone.HudRoot = Child(zoneObject, "Zone" + zoneId + "Hud");
            zone.HudRoot.SetActive(false);

            // The nodes sit under ZoneRoot, so they become visible and clickable only while that
            // root is shown.
            GameObject nodes = Child(zone.ZoneRoot, "Nodes");
            LevelZone levelZone = gc.GetLevelZone(zoneId);
            // A missing zone, or a zone without a node list, gives an empty list. No nodes are
            // built, and rows comes out as 0.
            List<LevelNode> levels = levelZone != null && levelZone.ZoneNodes != null ? levelZone.ZoneNodes : new List<LevelNode>();
            int columns = 5;
            // rows is the ceiling of count ÷ 5. For example, 12 levels give (12 + 4) / 5 = 3 rows.
            int rows = (levels.Count + columns - 1) / columns;
            for (int i = 0; i < levels.Count; i++)
            {
                int nodeId = levels[i].NodeId;
                // Five a row, 200 apart, at z = 500: all on screen for the zone camera at z = 0.
                float x = -400f + 200f * (i % columns);
                // The rows are centred on y = 0. With 3 rows, y is 200, 0 and −200. For example, i
                // = 7 is column 2 and row 1, which puts it at (0, 0, 500).
                float y = (rows - 1) * 100f - 200f * (i / columns);
                GameObject node = Child(nodes, "Node" + zoneId + "_" + nodeId, new Vector3(x, y, 500f));
                // The "ZoneNode" tag and the "GalaxyMap" layer must both exist in the project's
                // tag and layer settings for these assignments to work.
                node.tag = "ZoneNode";
                node.layer = LayerMask.NameToLayer("GalaxyMap");
                // With a radius of 40 and a spacing of 200, neighbouring node colliders never
                // overlap.
                node.AddComponent<SphereCollider>().radius = 40f;
                node.AddComponent<MenuZoneNode>().NodeId = nodeId;

                // Each node gets two HUD children named from the zone and node ids, for example
                // "Z1N4" and "Z1N4Txt".
                Child(zone.HudRoot, "Z" + zoneId + "N" + nodeId).AddComponent<UIFollowTarget>();
                Child(zone.HudRoot, "Z" + zoneId + "N" + nodeId + "Txt").AddComponent<TextMeshPro>();
            }
            return zone;
        }

        private static Material TintMaterial(string name, Color tint)
        {
            // The material is built from the given name, and only its _TintColor property is set.
            Material material = new Material(name);
            material.SetColor("_TintColor", tint);
            return material;
        }

        // ---- tech tree ----

        private static GameObject BuildTechTree(List<Ship> ships)
        {
            GameObject panel = Root("TechTree Panel");
            TechTreeManager manager = panel.AddComponent<TechTreeManager>();
            // EnabledColor is a light cyan and DisabledColor a dark grey, both fully opaque.
            manager.EnabledColor = new Color(0.388f, 0.957f, 0.992f, 1f);
            manager.DisabledColor = new Color(0.3f, 0.3f, 0.3f, 1f);

            manager.TreeHolder = Child(panel, "TreeHolder");
            // Trees are placed by ShipId rather than list position. Because the ship ids run
            // without gaps from 1, this is the same as placing them by list order.
            foreach (Ship ship in ships)
            {
                // Ship n's tree sits at x = (n-1)*1000 inside the holder (TechTreeManager.GoToPanel).
                GameObject tree = Child(manager.TreeHolder, "Ship" + ship.ShipId + "Tree", new Vector3((ship.ShipId - 1) * 1000f, 0f, 0f));
                GameObject info = Child(tree, "Ship" + ship.ShipId + "Info", new Vector3(-350f, 250f, 0f));
                TechTreeShipInfo shipInfo = info.AddComponent<TechTreeShipInfo>();
                shipInfo.ShipId = ship.ShipId;
                shipInfo.LockImg = Child(info, "Ship" + ship.ShipId + "Lock");

                // A ship with no skill list gets a tree with only its info block.
                List<ShipSkill> skills = ship.ShipSkills ?? new List<ShipSkill>();
                for (int i = 0; i < skills.Count; i++)
                {
                    // Skills are laid out five to a row, 150 apart across and 120 apart down. For
                    // example, i = 6 is column 1 and row 1, at (−150, −20, 0).
                    BuildSkillNode(tree, ship.ShipId, skills[i].SkillId, new Vector3(-300f + 150f * (i % 5), 100f - 120f * (i / 5), 0f));
                }
            }

            GameObject infoPanel = BuildSkillInfoPanel(panel);
            manager.SkillInfoPanel = infoPanel;

            GameObject overlay = Child(panel, "SkillInfoOverlay");
            // The overlay's widget colour has alpha 0, so it is invisible even when active.
            UIWidget overlayWidget = overlay.AddComponent<UIWidget>();
            overlayWidget.color = new Color(0f, 0f, 0f, 0f);
            manager.SkillInfoOverlayGO = overlay;

            // The arrows sit at x = ±550 on either side of the trees, both tinted white.
            manager.NextArrow = Child(panel, "NextArrow", new Vector3(550f, 0f, 0f));
            manager.NextArrow.AddComponent<UISprite>().color = Color.white;
            manager.PreviousArrow = Child(panel, "PreviousArrow", new Vector3(-550f, 0f, 0f));
            manager.PreviousArrow.AddComponent<UISprite>().color = Color.white;

            // There are always six model slots, R1Model to R6Model, regardless of how many ships
            // were listed.
            manager.R1Model = Child(panel, "R1Model");
            manager.R2Model = Child(panel, "R2Model");
            manager.R3Model = Child(panel, "R3Model");
            manager.R4Model = Child(panel, "R4Model");
            manager.R5Model = Child(panel, "R5Model");
            manager.R6Model = Child(panel, "R6Model");
            return panel;
        }

        private static void BuildSkillNode(GameObject tree, int shipId, int skillId, Vector3 position)
        {
            // Nodes are named "Skill{shipId}_{skillId}", so two entries with the same skill id on
            // one ship would get the same name.
            GameObject nodeObject = Child(tree, "Skill" + shipId + "_" + skillId, position);
            TechTreeNode node = nodeObject.AddComponent<TechTreeNode>();
            node.ShipId = shipId;
            node.SkillId = skillId;
            // Each node has four parts: a Name text, an Icon sprite, and Energy and Exp groups
            // that each hold a "Value" text.
            node.NameGO = Child(nodeObject, "Name");
            node.NameGO.AddComponent<TextMeshPro>();
            node.IcoGO = Child(nodeObject, "Icon");
            node.IcoGO.AddComponent<UISprite>();
            node.EnergyGO = Child(nodeObject, "Energy");
            Child(node.EnergyGO, "Value").AddComponent<TextMeshPro>();
            node.ExpGO = Child(nodeObject, "Exp");
            Child(node.ExpGO, "Value").AddComponent<TextMeshPro>();
            // Shown by TechTreeNode.LateUpdate once the skill is learned.
            node.LearnGrp = Child(nodeObject, "Learned");
            node.LearnGrp.SetActive(false);
        }

        private static GameObject BuildSkillInfoPanel(GameObject panel)
        {
            // Starts 1000 above its shown place: ShowSkillInfo moves it down 1000, HideSkillInfo back up.
            GameObject infoPanel = Child(panel, "SkillInfoPanel", new Vector3(0f, 1000f, 0f));
            // All the text, sprite and grid targets of the info panel are children of it, so they
            // move with it when it slides.
            TechTreeSkillInfo info = infoPanel.AddComponent<TechTreeSkillInfo>();
            info.SkillIco = Child(infoPanel, "SkillIco").AddComponent<UISprite>();
            info.SkillName = Child(infoPanel, "SkillName").AddComponent<TextMeshPro>();
            info.SkillDescription = Child(infoPanel, "SkillDescription").AddComponent<TextMeshProUGUI>();
            info.SkillEnergy = Child(infoPanel, "SkillEnergy").AddComponent<TextMeshPro>();
            info.SkillExp = Child(infoPanel, "SkillExp").AddComponent<TextMeshPro>();
            info.RSkillGrid = Child(infoPanel, "RSkillGrid").AddComponent<UIGrid>();
            info.SkillBonusGrid = Child(infoPanel, "SkillBonusGrid").AddComponent<UIGrid>();
            // Active skills show in green and inactive ones in red. The acquire button uses white
            // when active and grey when inactive.
            info.ActiveSkillColor = new Color(0f, 1f, 0f, 1f);
            info.InactiveSkillColor = new Color(1f, 0f, 0f, 1f);
            info.ActiveAcquireColor = Color.white;
            info.InactiveAcquireColor = Color.gray;
            info.AcquireBtn = Child(infoPanel, "AcquireBtn");
            info.LearnedBtn = Child(infoPanel, "LearnedBtn");
            // Only AcquireBtn shows at first; LearnedBtn stays hidden.
            info.LearnedBtn.SetActive(false);

            // Row templates, as prefabs: active themselves under an inactive holder, so the rows that
            // NGUITools.AddChild clones into the grids are active, while the templates stay out of play.
            GameObject prefabs = Child(panel, "Prefabs");
            // The holder is inactive while both templates under it stay active themselves, which
            // is the arrangement the comment above relies on.
            prefabs.SetActive(false);
            GameObject requiredRow = Child(prefabs, "RSkillPrefab");
            Child(requiredRow, "Name").AddComponent<TextMeshPro>();
            Child(requiredRow, "Icon").AddComponent<UISprite>();
            info.RSkillPrefab = requiredRow;
            GameObject bonusRow = Child(prefabs, "SkillBonusPrefab");
            bonusRow.AddComponent<TextMeshPro>();
            info.SkillBonusPrefab = bonusRow;
            return infoPanel;
        }

        // ---- helpers ----

        private static GameObject Root(string name)
        {
            // Every root starts inactive, so callers can finish wiring before any component's
            // Awake or OnEnable runs.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            // This overload places the child at the parent's origin.
            return Child(parent, name, Vector3.zero);
        }

        private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            // Passing false to SetParent keeps the new object's local transform rather than its
            // world one, and the local position is then set explicitly.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>
        /// A descendant by name (inactive ones included).
        /// </summary>
        private static GameObject Find(GameObject root, string name)
        {
            // The search is depth-first: each child is tested before its own descendants, and the
            // root itself is never tested. The first match is returned, and null is returned if
            // nothing matches.
            foreach (Transform child in root.transform)
            {
                if (child.name == name)
                {
                    return child.gameObject;
                }
                GameObject found = Find(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
