/*
 * Toggles dual wielding for the local player on click and fades its background images and lines
 * toward an on or off color. Clicking does not change the color itself; UpdateColors sets the
 * target from the inventory flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIDualWieldButton : MonoBehaviour, IPointerClickHandler
{
	public Image[] m_backgroundImages;
	public RawImage[] m_lines;
	public Color m_offColor;
	public Color m_onColor;
	public Color m_highlightedColor;
	Color m_targetColor;

	void Start()
	{
		m_targetColor = m_offColor;
	}

	void Update()
	{
		// Every image and line gets the color lerped from the first background image, so
		// m_backgroundImages needs at least one entry.
		Color lerpedColor = Color.Lerp(m_backgroundImages[0].color, m_targetColor, 10f * Time.unscaledDeltaTime);
		for (int i = 0; i < m_backgroundImages.Length; i++)
		{
			m_backgroundImages[i].color = lerpedColor;
		}
		for (int i = 0; i < m_lines.Length; i++)
		{
			m_lines[i].color = lerpedColor;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Player.localPlayer.m_inventory.dualWielding = !Player.localPlayer.m_inventory.dualWielding;
		Player.localPlayer.m_weaponHandler.CurrentWeapon = Player.localPlayer.m_weaponHandler.CurrentWeapon;
	}

	public void UpdateColors()
	{
		if (Player.localPlayer.m_inventory.dualWielding)
		{
			m_targetColor = m_onColor;
		}
		else
		{
			m_targetColor = m_offColor;
		}
	}
}
