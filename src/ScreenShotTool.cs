/*
 * Photo mode. Pressing B freezes time, shows the first child as a free camera rig placed behind
 * the local player's camera, and hides the inventory UI, and pressing B again restores them. The
 * arrow keys cycle through every child camera, keeping exactly one camera object active at a time.
 */
using UnityEngine;

public class ScreenShotTool : MonoBehaviour
{
    private bool isTakingScreenShot;
    private GameObject movementObject;
    private Camera[] cams;
    private int currentCam;
    private InventoryUI ui;

    void Start()
    {
        movementObject = transform.GetChild(0).gameObject;
        cams = GetComponentsInChildren<Camera>(true);
        DisableAllCams();
        EnableCam();
        ui = FindObjectOfType<InventoryUI>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.B))
        {
            isTakingScreenShot = !isTakingScreenShot;

            ChangeState();
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            DisableAllCams();
            currentCam--;
            // Wraps around, so with 3 cameras, Left from index 0 goes to index 2.
            if(currentCam < 0)
            {
                currentCam = cams.Length - 1;
            }
            EnableCam();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            DisableAllCams();
            currentCam++;
            if(currentCam >= cams.Length)
            {
                currentCam = 0;
            }
            EnableCam();
        }
    }

    void ChangeState()
    {
        if (isTakingScreenShot)
        {
            Time.timeScale = 0;
            movementObject.SetActive(true);
            // Puts the rig 5 units back along its own forward from the player camera.
            movementObject.transform.position = Player.localPlayer.m_playerCamera.transform.position - movementObject.transform.forward * 5;
            ui.gameObject.SetActive(false);
        }
        else
        {
            // Always resets the time scale to 1, whatever it was before.
            Time.timeScale = 1;
            movementObject.SetActive(false);
            ui.gameObject.SetActive(true);
        }
    }

    private void EnableCam()
    {
        cams[currentCam].gameObject.SetActive(true);
    }

    private void DisableAllCams()
    {
        for (int i = 0; i < cams.Length; ++i)
        {
            cams[i].gameObject.SetActive(false);
        }
    }
}
