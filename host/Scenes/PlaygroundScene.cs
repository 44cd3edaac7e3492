// Host offline scene (the main menu's "PLAY OFFLINE"), built in code with the game's own components, wired as the editor wires them.
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenvaTro;

namespace Host
{
    // Roots, in activation order: Managed (the managed update handlers), HaxInput, EventSystem,
    // World (ground with its top at y 110, a pool whose floor is at 106 under the Ocean water line
    // at 109, a wall 8 units ahead, items on the ground, a particle player), then the Player
    // (PlayerPrefab, in control as an offline player: Player.Awake initializes it as local and
    // spawns its HUD "PlaygroundHUD"). The player spawns at (0, 110, 0) facing +z; the pool lies
    // at x 3..13, z -5..5 (to the right), the wall at z 8 (ahead), the items at x -3 (to the left).
    public static class PlaygroundScene
    {
        public const int Index = 3;
        public const string Name = "Playground";

        public const float GroundTop = 110f;
        public const float WaterLevel = 109f;
        public const float PoolFloor = 106f;
        public const float WallZ = 8f;

        public static void Build()
        {
            SceneKit.Begin();
            SceneKit.PlayRoots();
            BuildWorld();

            GameObject player = OfflinePlayer("Playground");
            player.transform.position = new Vector3(0f, GroundTop, 0f);
            AddPhotoMode();
            SceneKit.ActivateRoots();
            player.SetActive(true);
        }

        private static void BuildWorld()
        {
            GameObject world = SceneKit.Root("World");
            int terrain = PrefabKit.Layer("Terrain", 12);
            int map = PrefabKit.Layer("Map", 9);
            // Ten-unit-thick ground around the pool (x 3..13, z -5..5): west, east, south and north slabs.
            Slab(world.transform, "Ground", terrain, new Vector3(-498.5f, GroundTop - 5f, 0f), new Vector3(1003f, 10f, 2000f));
            Slab(world.transform, "GroundEast", terrain, new Vector3(506.5f, GroundTop - 5f, 0f), new Vector3(987f, 10f, 2000f));
            Slab(world.transform, "GroundSouth", terrain, new Vector3(8f, GroundTop - 5f, -502.5f), new Vector3(10f, 10f, 995f));
            Slab(world.transform, "GroundNorth", terrain, new Vector3(8f, GroundTop - 5f, 502.5f), new Vector3(10f, 10f, 995f));
            Slab(world.transform, "PoolFloor", terrain, new Vector3(8f, PoolFloor - 5f, 0f), new Vector3(10f, 10f, 10f));
            Slab(world.transform, "Wall", map, new Vector3(0f, GroundTop + 2f, WallZ + 0.25f), new Vector3(6f, 4f, 0.5f));

            GameObject ocean = SceneKit.Child("Ocean", world.transform, new Vector3(8f, WaterLevel, 0f));
            PrefabKit.Mesh(SceneKit.Child("Water", ocean.transform), "Water");
            ocean.AddComponent<OceanManager>();

            GameObject sun = SceneKit.Child("Sun", world.transform, new Vector3(0f, 200f, 0f));
            sun.AddComponent<Light>();
            SceneKit.PickupsAndEffects(world);

            // Items lie on the ground to the player's left.
            int[] items = { ItemPrefabs.Pistol, ItemPrefabs.Bat, ItemPrefabs.Bandage, ItemPrefabs.PistolAmmo };
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = Object.Instantiate(ItemPrefabs.Loot.GetDataEntry(items[i]).prefab, world.transform);
                item.name = ItemPrefabs.Names[items[i]];
                item.transform.position = new Vector3(-3f, GroundTop + 0.1f, 1.5f * i - 2f);
            }
            PrefabKit.Fill(world);
        }

        // Photo mode: B pauses and shows "FreeCamera" 5 units behind the player's view with the HUD hidden, the
        // arrows cycle "FreeCamera" and "SecondCamera". A sign ahead always faces the player's camera.
        private static void AddPhotoMode()
        {
            GameObject tool = SceneKit.Root("ScreenShotTool");
            SceneKit.Child("FreeCamera", tool.transform).AddComponent<Camera>();
            SceneKit.Child("SecondCamera", tool.transform, new Vector3(0f, GroundTop + 20f, 0f)).AddComponent<Camera>();
            tool.AddComponent<ScreenShotTool>();
            GameObject sign = SceneKit.Root("Sign");
            sign.transform.position = new Vector3(-2f, GroundTop + 2f, 5f);
            SceneKit.Label("SignText", sign.transform, "PLAYGROUND");
            sign.AddComponent<Billboard>();
        }

        private static void Slab(Transform parent, string name, int layer, Vector3 center, Vector3 size)
        {
            GameObject go = SceneKit.Child(name, parent, center);
            go.layer = layer;
            PrefabKit.Box(go, size);
            PrefabKit.Mesh(SceneKit.Child(name + "Model", go.transform), name);
        }

        // The scene's own player: a root that comes on last, in control (offline, Player.Awake
        // initializes it as the local player), spawning the offline HUD named for the scene.
        internal static GameObject OfflinePlayer(string name)
        {
            GameObject template = PlayerPrefab.Build();
            SceneKit.Set(template.GetComponent<Player>(), "m_inventoryPrefab", BuildHUD(name));
            template.SetActive(false);
            GameObject player = Object.Instantiate(template);
            template.SetActive(true);
            player.name = "Player";
            player.GetComponent<HasControl>().hasControl = true;
            return player;
        }

        // The HUD an offline player spawns (Player.m_inventoryPrefab): the inventory UI, the
        // downed text, the chat box and the lock-out screen with its doors. The offline scenes share it.
        internal static GameObject BuildHUD(string name)
        {
            GameObject hud = SceneKit.Template(name + "HUD");
            hud.AddComponent<Canvas>();
            hud.AddComponent<CanvasScaler>();
            Transform t = hud.transform;
            HudKit.DownedText(t);
            HudKit.Chat(t);
            GameObject screen = SceneKit.UI("InventoryScreen", t);
            InventoryUI inventory = HudKit.Inventory(hud, screen, SceneKit.UI("ItemList", screen.transform).transform, name + "UIItem");
            // The match's lock-out screen: doors, and the texts its Awake and SetTextColor read.
            inventory.lockedOutScreenPrefab = MatchScene.LockedOutTemplate();
            DeathDoors(t);
            PrefabKit.Fill(hud);
            return hud;
        }

        // Offline, death closes these doors (LockedOutScreen), then the menu opens with its death doors.
        internal static void DeathDoors(Transform hud)
        {
            GameObject screen = SceneKit.UI("DeathScreen", hud);
            SceneKit.Inactive(SceneKit.Image("DeathScreenDoors", screen.transform, new Vector2(1920f, 1080f)).gameObject);
            LockedOutScreen lockedOut = screen.AddComponent<LockedOutScreen>();
            lockedOut.m_doorType = LockedOutScreen.LockedDoorMode.Death;
            lockedOut.m_transition = new TimeHandler.TimeTransition(0.2f, SceneKit.Curve(0f, 1f, 1f, 1f));
        }
    }
}
