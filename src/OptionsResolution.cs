using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionsResolution : MonoBehaviour
{

	Resolution[] m_resolutions;
	Resolution m_currentResolution;


	private void Awake()
	{

		//1. Someone want me to filter out resolutions with 60hz if they're the same as a resolution with higher refreshrate.
		m_resolutions = GetResolutionsWithHighestRefreshRate();
		//2. Retrieving strings out of the filtered resolution list
		string[] names = new string[m_resolutions.Length];
		for (int i = 0; i < m_resolutions.Length; i++)
		{
			Resolution res = m_resolutions[i];

			names[i] = string.Format("{0}x{1}", res.width, res.height);
		}
		//3. Setting up the button for it.
		OptionsButton button = GetComponent<OptionsButton>();
		button.valueNames = names;
		button.specificDefault = names.Length - 1;

		//4. Setting up delegate function to change currentResolution on button change.
		button.OnValueChangedE += (int resIndex) =>
		{
			m_currentResolution = m_resolutions[resIndex];
		};



	}

	//Filter method for option 1
	Resolution[] GetResolutionsWithHighestRefreshRate()
	{
		Resolution[] resolutions = Screen.resolutions;
		List<Resolution> filteredResolutions = new List<Resolution>();


		for (int i = 0; i < resolutions.Length; i++)
		{

			bool insertInstead = false;
			for (int j = 0; j < filteredResolutions.Count; j++)
			{
				if (resolutions[i].width == filteredResolutions[j].width
					&& resolutions[i].height == filteredResolutions[j].height)
				{
					//Same resolution but different refresh rate. Pick higher;
					if (resolutions[i].refreshRate > filteredResolutions[j].refreshRate)
					{
						//Replace with a higher refreshrate
						filteredResolutions[j] = resolutions[i];
						insertInstead = true;
						break;
					}

				}
			}
			if (!insertInstead)
			{
				//Add the resolution, treat as new if no match.
				filteredResolutions.Add(resolutions[i]);
			}
		}

		return filteredResolutions.ToArray();
	}

	public Resolution CurrentResolution
	{
		get
		{

			return m_currentResolution;
		}
	}
}
