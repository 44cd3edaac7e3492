/*
 * Animates the kill banner and plays its sounds. AddRekt sets the texts, plays one sound
 * immediately, schedules a second, and resets t to 0. Update then advances t by deltaTime times
 * speed and drives letter spacing and alpha from the curves until t passes 10. Alpha is floored at
 * alphaLowCap, which holds the banner's alpha when the latest kill arrived; that floor drops to 0
 * once t passes 0.5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
public class KillFeedback : MonoBehaviour {

  public TextMeshProUGUI youKilledText;
  public TextMeshProUGUI totalKillText;
  public float speed = 1.5f;
  public AnimationCurve killTextCurve;
  public AnimationCurve totalKillsCurve;
  public AnimationCurve alphaCurve;

  /// <summary>
  /// t starts above 10, so Update does nothing until the first AddRekt call.
  /// </summary>
  public float t = 10f;

  private bool isPlaying;
  private float alphaLowCap;

  [FMODUnity.EventRef]
  public string sound1;
  [FMODUnity.EventRef]
  public string sound2;

  private OneShotSFX sfx;
  private int currentKills;
	// Use this for initialization
	void Start () {
    sfx = GetComponent<OneShotSFX>();
	}
	
	// Update is called once per frame
	void Update () {
    if(t > 10)
    {
      return;
    }
    youKilledText.characterSpacing = killTextCurve.Evaluate(t);
    totalKillText.characterSpacing = totalKillsCurve.Evaluate(t);
    youKilledText.color = new Color(1, 1, 1, Mathf.Clamp(alphaCurve.Evaluate(t), alphaLowCap, 1));
    totalKillText.color = new Color(1, 1, 1, Mathf.Clamp(alphaCurve.Evaluate(t), alphaLowCap, 1));
    t += Time.deltaTime * speed;
   
    if(t > 0.3f)
    {
      isPlaying = false;
    }
    if(t > 0.5f)
    {
      alphaLowCap = 0;
    }


  }

  public void AddRekt(string feedBackText,int newKills )
  {

    // A value of -1 means feedback without a count: the total line is blanked, and the delayed
    // sound leaves it blank.
    if(newKills == -1)
    {
      youKilledText.text = feedBackText;
      totalKillText.text = string.Empty;
      // The delay 0.3 / speed is the real time it takes t to reach 0.3. At the default speed of
      // 1.5 that is 0.2 seconds.
      StartCoroutine(PlaySoundAfterDelay(sound2, 0.3f / speed, false));
    }
    else
    {
      currentKills = newKills;
      youKilledText.text = feedBackText;
      // The count shown first is one below the new total. The coroutine later replaces it, for
      // example "TOTAL KILLS 2" becomes "TOTAL KILLS  3".
      totalKillText.text = "TOTAL KILLS " + (currentKills - 1).ToString();
      StartCoroutine(PlaySoundAfterDelay(sound2, 0.3f / speed, true));
    }
    alphaLowCap = totalKillText.color.a;

    // The sound is placed at the local player's camera, else at the spectated player's camera,
    // else at the world origin.
    Vector3 pos = Player.localPlayer ? Player.localPlayer.m_playerCamera.transform.position
       : Player.spectatingPlayer ? Player.spectatingPlayer.m_playerCamera.transform.position
       : Vector3.zero;


    sfx.Play(sound1, pos);
    t = 0;
  }
  IEnumerator PlaySoundAfterDelay(string sound, float delay, bool showKills)
  {
    yield return new WaitForSeconds(delay);


    Vector3 pos = Player.localPlayer ? Player.localPlayer.m_playerCamera.transform.position
     : Player.spectatingPlayer ? Player.spectatingPlayer.m_playerCamera.transform.position
     : Vector3.zero;

    sfx.Play(sound, pos);

    if (showKills)
    {
      totalKillText.text = "TOTAL KILLS  " + currentKills.ToString();
    }
  }
}
