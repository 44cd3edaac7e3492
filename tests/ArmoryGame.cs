using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Tests
{
    // Starts in the offline Armory scene, entered from the menu's PLAY OFFLINE.
    public abstract class ArmoryGame : TestGame
    {
        protected ArmoryGame()
        {
            MenuScene.OfflineSceneName = ArmoryScene.Name;
            SceneManager.LoadScene(MenuScene.Index);
            Run("step 1", "click OfflineButton", "step 30");
        }

        // Lays the named ground item where the player's interaction probe looks (2 m ahead of the camera).
        protected static Pickup Lay(string name)
        {
            Pickup pickup = Object.FindObjectsOfType<Pickup>().First(p => p.name == name && p.canInteract);
            Transform cam = Me.m_playerCamera.transform;
            pickup.transform.position = cam.position + cam.forward * 2f;
            pickup.GetComponent<Rigidbody>().velocity = Vector3.zero;
            return pickup;
        }

        protected static void PickUp(string name)
        {
            Lay(name);
            Run("key F");
        }

        // Strafes left from the spawn to the first row of items (to x -2.4): the bat, grenade, bandage, vest, laser,
        // orb and a revolver lie within the inventory screen's nearby reach.
        protected static void ToFirstRow()
        {
            Do("down A", "step 70", "up A", "step 20");
        }

        // Then back to the guns' corner (z -2.5): the rifle, the pistol and its ammo, the red dot and both revolvers.
        protected static void ToGuns()
        {
            ToFirstRow();
            Do("down S", "step 65", "up S", "step 20");
        }

        // Opens the inventory screen, takes each named item from the nearby list with a right click, closes it.
        protected static void Take(params string[] items)
        {
            Do("key Tab", "step 5");
            foreach (string item in items)
            {
                Do("rightclick Item " + item, "step 5");
            }
            Do("key Tab");
        }
    }
}
