// Host offline item scene ("Armory"), built in code with the game's own components, wired as the editor wires them.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // Roots, in activation order: Managed (the managed update handlers), HaxInput, EventSystem,
    // World (flat ground with its top at y 0, one item of each Loot Database kind lying in rows of
    // eight at x -3, -4..., z -3.5..3.5, within the pickup manager's 10 m; a particle player), then
    // the Player (PlayerPrefab in control, offline: Player.Awake makes it local and spawns its HUD
    // "ArmoryHUD") at the origin facing +z, and "Teammate" (the same prefab, not in control) at x 2
    // as a target; "Enemy" (the same, not in control, its EnemyAI switched off) at (-8, 0, 8). The player
    // carries the debug gear switched off (WeaponDebugger, ForceItemPickUp). DebugArmory: the same with the
    // enemy chasing from (0, 0, 6) and the debug gear on. A second Revolver lies at x -2, z -3.5. The range: DummySpawner (a target
    // dummy at (6, 0, 8): isDummy, no network player) and TimeTrail (its clock, on a board in view of the spawn, three Damagable targets at x 6, z -2..2). The HUD
    // holds KillBanner (KillFeedback). The HUD's inventory screen holds, by name: Weapon01Slot, Weapon02Slot,
    // Weapon03Slot, ScopeSlot (weapon 1's scope), ThrowSlot, HelmetSlot, ArmorSlot, DualWield,
    // InventoryArea > ItemList and NearbyList (clones "Item NAME"); beside it ProgressBar, DownedText, ChatInput.
    public static class ArmoryScene
    {
        public const int Index = 5;
        public const string Name = "Armory";
        public const float ItemRowX = -3f;

        // The same scene as the developers try things in it: the test enemy chases from (0, 0, 6) and the debug gear is on.
        public const int DebugIndex = 6;
        public const string DebugName = "DebugArmory";

        public static void Build()
        {
            Build(false);
        }

        public static void BuildDebug()
        {
            Build(true);
        }

        private static void Build(bool debug)
        {
            SceneKit.Begin();
            SceneKit.PlayRoots();
            BuildWorld();

            GameObject template = PlayerPrefab.Build();
            SceneKit.Set(template.GetComponent<Player>(), "m_inventoryPrefab", BuildHUD());
            template.SetActive(false);
            GameObject player = Object.Instantiate(template);
            player.name = "Player";
            player.GetComponent<HasControl>().hasControl = true;
            AddDebugGear(player, debug);
            GameObject teammate = Object.Instantiate(template);
            teammate.name = "Teammate";
            teammate.GetComponent<HasControl>().hasControl = false;
            teammate.transform.position = new Vector3(2f, 0f, 0f);
            GameObject enemy = Object.Instantiate(template);
            enemy.name = "Enemy";
            enemy.GetComponent<HasControl>().hasControl = false;
            enemy.transform.position = debug ? new Vector3(0f, 0f, 6f) : new Vector3(-8f, 0f, 8f);
            EnemyAI ai = enemy.AddComponent<EnemyAI>();
            ai.target = player.GetComponentInChildren<Hip>(true).transform;
            ai.rotationTarget = enemy.GetComponentInChildren<TABG.RotateByMouseInput>(true).transform;
            ai.enabled = debug;
            GameObject dummy = Object.Instantiate(template, SceneKit.Templates);
            dummy.name = "TargetDummy";
            dummy.GetComponent<HasControl>().hasControl = false;
            // A target dummy takes the damage and effects this client deals (no network player to send them through).
            dummy.GetComponent<HasControl>().isDummy = true;
            Object.DestroyImmediate(dummy.GetComponent<Landfall.Network.NetworkPlayer>());
            BuildRange(dummy);
            AddDebugTools(player, dummy);
            template.SetActive(true);
            dummy.SetActive(true);
            SceneKit.ActivateRoots();
            player.SetActive(true);
            teammate.SetActive(true);
            enemy.SetActive(true);
        }

        // Switched off, as the developers leave it (on in DebugArmory): WeaponDebugger fills the ammo, ForceItemPickUp hands a rifle;
        // DEBUGDUDE (DebugArmory only) sits on the held gun's shoot point, which the arrows move.
        private static void AddDebugGear(GameObject player, bool on)
        {
            WeaponDebugger debugger = player.AddComponent<WeaponDebugger>();
            debugger.ammo = new[] { ItemPrefabs.Loot.GetDataEntry(ItemPrefabs.RifleAmmo).prefab, ItemPrefabs.Loot.GetDataEntry(ItemPrefabs.PistolAmmo).prefab };
            debugger.enabled = on;
            ForceItemPickUp force = player.AddComponent<ForceItemPickUp>();
            force.weapon1 = ItemPrefabs.Loot.GetDataEntry(ItemPrefabs.AssaultRifle).prefab;
            force.enabled = on;
            if (on)
            {
                SceneKit.Root("DEBUGDUDE").AddComponent<DEBUGDUDE>();
            }
        }

        // The range's debug tools: the scroll wheel slows time; a god camera rig flies with WASD, E and Q along the
        // player's view; the ragdoll spawner spawns dummies only in the editor.
        private static void AddDebugTools(GameObject player, GameObject dummy)
        {
            SceneKit.Root("SlowMotion").AddComponent<SlowMotion>();
            GameObject god = SceneKit.Root("GodCamRig");
            god.transform.position = new Vector3(0f, 3f, -5f);
            god.AddComponent<HasControl>().objectsToRemove = new GameObject[0];
            god.AddComponent<GodCam>();
            SceneKit.Child("GodCamera", god.transform).AddComponent<Camera>();
            SpawnRagdolls ragdolls = player.AddComponent<SpawnRagdolls>();
            ragdolls.enemy = dummy;
            ragdolls.friend = dummy;
            ragdolls.spawnPos = SceneKit.Child("RagdollSpawn", player.transform, new Vector3(0f, 1f, 3f)).transform;
        }

        private static void BuildRange(GameObject dummy)
        {
            GameObject spawner = SceneKit.Root("DummySpawner");
            spawner.transform.position = new Vector3(6f, 0f, 8f);
            PlayerDummySpawner dummies = spawner.AddComponent<PlayerDummySpawner>();
            dummies.player = dummy;
            dummies.insideSpawn = true;
            GameObject trail = SceneKit.Root("TimeTrail");
            trail.transform.position = new Vector3(6f, 0f, 0f);
            // The clock's board stands where the player sees it from the spawn.
            SceneKit.Label("TrailTime", trail.transform, string.Empty).transform.localPosition = new Vector3(-3f, 2.5f, 6f);
            TimeTrail timeTrail = trail.AddComponent<TimeTrail>();
            timeTrail.best = SceneKit.Label("TrailBest", trail.transform, string.Empty);
            timeTrail.best.transform.localPosition = new Vector3(-3f, 2f, 6f);
            timeTrail.populateArrayFromTransform = SceneKit.Child("Targets", trail.transform).transform;
            for (int i = 0; i < 3; i++)
            {
                GameObject target = SceneKit.Child("Target" + i, timeTrail.populateArrayFromTransform, new Vector3(0f, 1f, i * 2f - 2f));
                PrefabKit.Box(target, new Vector3(0.5f, 0.5f, 0.1f));
                Damagable damagable = target.AddComponent<Damagable>();
                damagable.health = 30f;
                damagable.outOfLiveEvent = new UnityEvent();
                damagable.damageEvent = new UnityEvent();
                // The editor's persistent listener: a target out of life counts a kill.
                PrefabKit.Link(damagable, "outOfLiveEvent", target.AddComponent<ShowKill>(), "GetKill");
            }
            PrefabKit.Fill(spawner);
            PrefabKit.Fill(trail);
        }

        private static void BuildWorld()
        {
            GameObject world = SceneKit.Root("World");
            GameObject ground = SceneKit.Child("Ground", world.transform, new Vector3(0f, -0.5f, 0f));
            ground.layer = PrefabKit.Layer("Terrain", 12);
            PrefabKit.Box(ground, new Vector3(1000f, 1f, 1000f));
            PrefabKit.Mesh(SceneKit.Child("GroundModel", ground.transform), "Ground");
            SceneKit.Child("Sun", world.transform, new Vector3(0f, 200f, 0f)).AddComponent<Light>();
            SceneKit.PickupsAndEffects(world);
            for (int i = 0; i < ItemPrefabs.Loot.ItemCount; i++)
            {
                GameObject item = Object.Instantiate(ItemPrefabs.Loot.GetDataEntry(i).prefab, world.transform);
                item.name = ItemPrefabs.Loot.GetDataEntry(i).prefab.name;
                item.transform.position = new Vector3(ItemRowX - i / 8, 0.1f, i % 8 - 3.5f);
            }
            GameObject sidearm = Object.Instantiate(ItemPrefabs.Loot.GetDataEntry(ItemPrefabs.Revolver).prefab, world.transform);
            sidearm.name = ItemPrefabs.Names[ItemPrefabs.Revolver];
            sidearm.transform.position = new Vector3(ItemRowX + 1f, 0.1f, -3.5f);
            PrefabKit.Fill(world);
        }

        // The HUD the offline player spawns (Player.m_inventoryPrefab): the inventory screen with
        // its slots, the progress bar, the downed text, the chat box and the lock-out screen.
        private static GameObject BuildHUD()
        {
            GameObject hud = SceneKit.Template("ArmoryHUD");
            hud.AddComponent<Canvas>();
            hud.AddComponent<CanvasScaler>();
            hud.AddComponent<InterfaceSoundHandler>();
            Transform t = hud.transform;
            HudKit.DownedText(t);
            HudKit.KillBanner(t);
            HudKit.ProgressBar(t);
            HudKit.Chat(t);

            GameObject screen = SceneKit.UI("InventoryScreen", t);
            WeaponSlot weapon01 = WeaponSlot("Weapon01Slot", screen.transform, InventoryUI.DragDropSlot.Weapon01);
            WeaponSlot("Weapon02Slot", screen.transform, InventoryUI.DragDropSlot.Weapon02);
            WeaponSlot("Weapon03Slot", screen.transform, InventoryUI.DragDropSlot.Weapon03);
            GameObject scope = SceneKit.UI("ScopeSlot", weapon01.transform);
            SceneKit.Image("BG", scope.transform, new Vector2(32f, 32f));
            UIAttatchmentSlot attatch = scope.AddComponent<UIAttatchmentSlot>();
            SceneKit.Set(attatch, "parentSlot", weapon01);
            SceneKit.Set(attatch, "slot", Pickup.AttatchSlot.Scope);
            GearSlot("HelmetSlot", screen.transform, InventoryUI.DragDropSlot.Helmet);
            GearSlot("ArmorSlot", screen.transform, InventoryUI.DragDropSlot.Armor);
            GameObject throwSlot = SceneKit.UI("ThrowSlot", screen.transform);
            UIThrowSlot uiThrow = throwSlot.AddComponent<UIThrowSlot>();
            SceneKit.Set(uiThrow, "m_backgroundImage", throwSlot.AddComponent<RawImage>());
            SceneKit.Set(uiThrow, "m_itemName", SceneKit.Label("ThrowName", throwSlot.transform, string.Empty));
            SceneKit.Set(uiThrow, "m_itemCount", SceneKit.Label("ThrowCount", throwSlot.transform, string.Empty));
            SceneKit.Set(uiThrow, "m_icon", SceneKit.Image("ThrowIcon", throwSlot.transform, new Vector2(32f, 32f)));
            GameObject dual = SceneKit.UI("DualWield", screen.transform);
            UIDualWieldButton dualButton = dual.AddComponent<UIDualWieldButton>();
            dualButton.m_backgroundImages = new[] { SceneKit.Image("DualWieldBG", dual.transform, new Vector2(32f, 32f)) };
            dualButton.m_lines = new RawImage[0];
            dualButton.m_offColor = new Color(1f, 1f, 1f, 0.3f);
            dualButton.m_onColor = Color.white;
            GameObject inventoryArea = SceneKit.UI("InventoryArea", screen.transform);
            UIItemSlot inventorySlot = inventoryArea.AddComponent<UIItemSlot>();
            inventorySlot.slot = InventoryUI.DragDropSlot.Inventory;
            inventorySlot.isSlot = false;
            InventoryUI inventory = HudKit.Inventory(hud, screen, SceneKit.UI("ItemList", inventoryArea.transform).transform, "ArmoryUIItem");
            inventory.lockedOutScreenPrefab = MatchScene.LockedOutTemplate();
            PlaygroundScene.DeathDoors(hud.transform);
            PrefabKit.Fill(hud);
            return hud;
        }

        private static WeaponSlot WeaponSlot(string name, Transform parent, InventoryUI.DragDropSlot slot)
        {
            GameObject go = SceneKit.UI(name, parent);
            WeaponSlot weaponSlot = go.AddComponent<WeaponSlot>();
            weaponSlot.slot = slot;
            GameObject filled = SceneKit.UI("Filled", go.transform);
            weaponSlot.turnOffWhenEmpty = new[] { filled.transform };
            SceneKit.Set(weaponSlot, "m_backgroundImage", go.AddComponent<RawImage>());
            SceneKit.Set(weaponSlot, "weaponName", SceneKit.Label("WeaponName", filled.transform, string.Empty));
            SceneKit.Set(weaponSlot, "ammoType", SceneKit.Label("AmmoType", filled.transform, string.Empty));
            SceneKit.Set(weaponSlot, "ammoCount", SceneKit.Label("AmmoCount", filled.transform, string.Empty));
            SceneKit.Set(weaponSlot, "extraCount", SceneKit.Label("ExtraCount", filled.transform, string.Empty));
            foreach (string part in new[] { "scopeSlot", "barrelSlot", "sideBarrelSlot" })
            {
                Image image = SceneKit.Image(part + "Icon", filled.transform, new Vector2(32f, 32f));
                SceneKit.Image("Icon", image.transform, new Vector2(32f, 32f));
                SceneKit.Set(weaponSlot, part, image);
            }
            return weaponSlot;
        }

        private static void GearSlot(string name, Transform parent, InventoryUI.DragDropSlot slot)
        {
            GameObject go = SceneKit.UI(name, parent);
            UIGearSlot gear = go.AddComponent<UIGearSlot>();
            gear.slot = slot;
            SceneKit.Set(gear, "m_backgroundImage", go.AddComponent<RawImage>());
            SceneKit.Set(gear, "m_icon", SceneKit.Image("GearIcon", go.transform, new Vector2(32f, 32f)));
            SceneKit.Set(gear, "levelText", SceneKit.Label("GearLevel", go.transform, string.Empty));
        }
    }
}
