// Host scene building kit: the parts the players' HUDs share (inventory list, downed text, progress bar, kill banner).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class HudKit
    {
        // Below the screen's bottom edge (a canvas's origin is the screen's centre).
        public static readonly Vector3 DownedHidden = new Vector3(0f, -900f, 0f);

        // InventoryUI on the HUD, listing into itemParent and a NearbyList on the screen; a listed item is
        // named "Item " and its label, which the click command finds.
        public static InventoryUI Inventory(GameObject hud, GameObject screen, Transform itemParent, string itemTemplate)
        {
            GameObject item = SceneKit.Template(itemTemplate);
            item.AddComponent<Image>();
            UIItem uiItem = item.AddComponent<UIItem>();
            uiItem.m_itemName = SceneKit.Label("ItemName", item.transform, string.Empty);
            uiItem.m_itemCount = SceneKit.Label("ItemCount", item.transform, string.Empty);
            uiItem.m_image = SceneKit.Image("ItemImage", item.transform, new Vector2(32f, 32f));
            item.AddComponent<NameFromLabel>().prefix = "Item ";
            InventoryUI inventory = hud.AddComponent<InventoryUI>();
            inventory.inventoryScreen = screen;
            inventory.itemParent = itemParent;
            inventory.nearbyParent = SceneKit.UI("NearbyList", screen.transform).transform;
            inventory.itemPrefab = item;
            inventory.dragIcon = SceneKit.Image("DragIcon", hud.transform, new Vector2(32f, 32f));
            PrefabKit.Fill(item);
            return inventory;
        }

        // The chat box TABGChat finds under the inventory UI (its TABGInputTag); the PhysicsScaler pops it as text is typed.
        public static void Chat(Transform parent)
        {
            GameObject chat = SceneKit.UI("Chat", parent);
            chat.AddComponent<PhysicsScaler>();
            GameObject chatInput = SceneKit.UI("ChatInput", chat.transform, new Vector2(400f, 40f));
            chatInput.AddComponent<TABGInputTag>();
            chatInput.AddComponent<TMPro.TMP_InputField>();
        }

        public static GameObject DownedText(Transform parent)
        {
            GameObject downed = SceneKit.UI("DownedText", parent);
            downed.AddComponent<Downedtexttag>();
            SceneKit.Label("DownedLabel", downed.transform, "YOU ARE DOWNED");
            // Slides in from below the screen while the local player is down (SendImpulse), pops on pulses.
            downed.AddComponent<PhysicsScaler>().targetScale = 1f;
            downed.AddComponent<PhysicsLerpToLocalPosition>().targetPosition = DownedHidden;
            SendImpulse impulse = downed.AddComponent<SendImpulse>();
            impulse.m_hidePos = DownedHidden;
            impulse.m_showPos = new Vector3(0f, -300f, 0f);
            downed.transform.localPosition = DownedHidden;
            return downed;
        }

        public static void ProgressBar(Transform parent)
        {
            GameObject progress = SceneKit.UI("ProgressBar", parent);
            ProgressBar bar = progress.AddComponent<ProgressBar>();
            bar.barBackground = SceneKit.Image("ProgressBackground", progress.transform, new Vector2(300f, 20f));
            bar.bar = SceneKit.Image("ProgressFill", progress.transform, new Vector2(300f, 20f));
            bar.text = SceneKit.Label("ProgressText", progress.transform, string.Empty);
        }

        // GameUIHandler finds the texts by their names.
        public static GameObject KillBanner(Transform parent)
        {
            GameObject killBanner = SceneKit.UI("KillBanner", parent);
            KillFeedback killFeedback = killBanner.AddComponent<KillFeedback>();
            killFeedback.youKilledText = SceneKit.Label("PlayerName", killBanner.transform, string.Empty);
            killFeedback.totalKillText = SceneKit.Label("TotalKills", killBanner.transform, string.Empty);
            killFeedback.killTextCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
            killFeedback.totalKillsCurve = SceneKit.Curve(0f, 1f, 1f, 1f);
            killFeedback.alphaCurve = SceneKit.Curve(0f, 1f, 3f, 1f, 4f, 0f);
            killBanner.AddComponent<OneShotSFX>();
            return killBanner;
        }
    }
}
