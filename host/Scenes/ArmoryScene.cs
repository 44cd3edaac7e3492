// Host offline item scene ("Armory"), built in code with the game's own components, wired as the editor wires them.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // Roots, in activation order: Managed (the managed update handlers), HaxInput, EventSystem,
    // World (flat ground with its top at y 0, one item of each Loot Database kind lying in rows of
    // eight at x -3, -4..., z -3.5..3.5, within the pickup manager's 10 m; a particle player), then
    // the Player (PlayerPrefab in control, offline: Player.Awake makes it local and spawns its HUD
    // "ArmoryHUD") at the origin facing +z, and "Teammate" (the same prefab, not in control) at x 2
    // as a target. The HUD's inventory screen holds, by name: Weapon01Slot, Weapon02Slot,
    // Weapon03Slot, ScopeSlot (weapon 1's scope), ThrowSlot, HelmetSlot, ArmorSlot, DualWield,
    // InventoryArea > ItemList and NearbyList (clones "Item NAME"); beside it ProgressBar, DownedText.
    public static class ArmoryScene
    {
        public const int Index = 5;
        public const string Name = "Armory";
        public const float ItemRowX = -3f;

        public static void Build()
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
            GameObject teammate = Object.Instantiate(template);
            teammate.name = "Teammate";
            teammate.GetComponent<HasControl>().hasControl = false;
            teammate.transform.position = new Vector3(2f, 0f, 0f);
            template.SetActive(true);
            SceneKit.ActivateRoots();
            player.SetActive(true);
            teammate.SetActive(true);
        }

        private static void BuildWorld()
        {
            GameObject world = SceneKit.Root("World");
            GameObject ground = SceneKit.Child("Ground", world.transform, new Vector3(0f, -0.5f, 0f));
            ground.layer = PrefabKit.Layer("Terrain", 12);
            PrefabKit.Box(ground, new Vector3(1000f, 1f, 1000f));
            PrefabKit.Mesh(SceneKit.Child("GroundModel", ground.transform), "Ground");
            SceneKit.Child("Sun", world.transform, new Vector3(0f, 200f, 0f)).AddComponent<Light>();
            PickupManager pickups = world.AddComponent<PickupManager>();
            pickups.m_Pickups = new System.Collections.Generic.List<Pickup>();
            ParticlePlayer particles = world.AddComponent<ParticlePlayer>();
            particles.effects = new GameObject[8];
            for (int i = 0; i < particles.effects.Length; i++)
            {
                GameObject effect = SceneKit.Template("Effect" + i);
                effect.AddComponent<ParticleSystem>();
                effect.AddComponent<RemoveAfterSeconds>().seconds = 2f;
                particles.effects[i] = effect;
            }
            for (int i = 0; i < ItemPrefabs.Loot.ItemCount; i++)
            {
                GameObject item = Object.Instantiate(ItemPrefabs.Loot.GetDataEntry(i).prefab, world.transform);
                item.name = ItemPrefabs.Loot.GetDataEntry(i).prefab.name;
                item.transform.position = new Vector3(ItemRowX - i / 8, 0.1f, i % 8 - 3.5f);
            }
            PrefabKit.Fill(world);
        }

        // The HUD the offline player spawns (Player.m_inventoryPrefab): the inventory screen with
        // its slots, the progress bar, the downed text and the lock-out screen.
        private static GameObject BuildHUD()
        {
            GameObject hud = SceneKit.Template("ArmoryHUD");
            hud.AddComponent<Canvas>();
            hud.AddComponent<CanvasScaler>();
            hud.AddComponent<InterfaceSoundHandler>();
            Transform t = hud.transform;
            GameObject downed = SceneKit.UI("DownedText", t);
            downed.AddComponent<Downedtexttag>();
            SceneKit.Label("DownedLabel", downed.transform, "YOU ARE DOWNED");
            GameObject progress = SceneKit.UI("ProgressBar", t);
            ProgressBar bar = progress.AddComponent<ProgressBar>();
            bar.barBackground = SceneKit.Image("ProgressBackground", progress.transform, new Vector2(300f, 20f));
            bar.bar = SceneKit.Image("ProgressFill", progress.transform, new Vector2(300f, 20f));
            bar.text = SceneKit.Label("ProgressText", progress.transform, string.Empty);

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
            GameObject inventoryArea = SceneKit.UI("InventoryArea", screen.transform);
            UIItemSlot inventorySlot = inventoryArea.AddComponent<UIItemSlot>();
            inventorySlot.slot = InventoryUI.DragDropSlot.Inventory;
            inventorySlot.isSlot = false;

            GameObject item = SceneKit.Template("ArmoryUIItem");
            item.AddComponent<Image>();
            UIItem uiItem = item.AddComponent<UIItem>();
            uiItem.m_itemName = SceneKit.Label("ItemName", item.transform, string.Empty);
            uiItem.m_itemCount = SceneKit.Label("ItemCount", item.transform, string.Empty);
            uiItem.m_image = SceneKit.Image("ItemImage", item.transform, new Vector2(32f, 32f));
            item.AddComponent<NameFromLabel>().prefix = "Item ";
            InventoryUI inventory = hud.AddComponent<InventoryUI>();
            inventory.inventoryScreen = screen;
            inventory.itemParent = SceneKit.UI("ItemList", inventoryArea.transform).transform;
            inventory.nearbyParent = SceneKit.UI("NearbyList", screen.transform).transform;
            inventory.itemPrefab = item;
            inventory.dragIcon = SceneKit.Image("DragIcon", t, new Vector2(32f, 32f));
            GameObject lockedOut = SceneKit.Template("ArmoryLockedOut");
            lockedOut.AddComponent<Canvas>();
            lockedOut.AddComponent<UILockedOutScreen>().curve = SceneKit.Curve(0f, 0f, 1f, 1f);
            inventory.lockedOutScreenPrefab = lockedOut;
            PrefabKit.Fill(hud);
            PrefabKit.Fill(item);
            PrefabKit.Fill(lockedOut);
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
                Image image = SceneKit.Image(part, filled.transform, new Vector2(32f, 32f));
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
