/*
 * Stores one shader property for a decal projection: a display name, an integer ID, a type tag and
 * both a colour and a float slot. Each constructor sets the type from the arguments it takes
 * (Color, Float or Combo) and always starts the property disabled.
 */
using System;
using UnityEngine;

namespace PelbeRa.Decals
{
	/// <summary>
	/// Custom struct for transferring/storing info about a shader property + display info
	/// </summary>
	[Serializable]
	public struct ProjectionProperty
	{
		public string name;
		public int nameID;
		public PropertyType type;
		public Color color;
		public float value;
		public bool enabled;

		public ProjectionProperty(string Name, int ID, Color Color)
		{
			name = Name;
			nameID = ID;
			type = PropertyType.Color;
			color = Color;
			value = 0.0f;
			enabled = false;
		}

		public ProjectionProperty(string Name, int ID, float Value)
		{
			name = Name;
			nameID = ID;
			type = PropertyType.Float;
			// Float properties still get white, so the colour slot is never left undefined.
			color = Color.white;
			value = Value;
			enabled = false;
		}
		public ProjectionProperty(string Name, int ID, Color Color, float Value)
		{
			name = Name;
			nameID = ID;
			type = PropertyType.Combo;
			color = Color;
			value = Value;
			enabled = false;
		}
	}
}
