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
    }
}
