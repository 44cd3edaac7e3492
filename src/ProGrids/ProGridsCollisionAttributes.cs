/*
 * Both attributes hold no data and have only a parameterless constructor, so only their presence
 * on a class matters. AllowMultiple = false permits one of each per class, and Inherited = true
 * makes subclasses of a marked class count as marked too.
 */
using UnityEngine;
using System;

namespace ProGrids
{
	/**
	 *	IMPORTANT: THIS ATTRIBUTE ONLY AFFECTS POSITION SNAPPING.  THIS WILL NOT REMOVE TRANSFORM HANDLES,
	 *	AND WILL NOT PREVENT THROUGH-THE-INSPECTOR MOVEMENT.
	 *	Apply ProGridsNoSnapAttribute to any classes that should never
	 *	snap their position during grid-absolute translations.
	 *	
	 *	Useful if you have an object that you prefer to move precisely, 
	 *	and never snap.
	 */
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ProGridsNoSnapAttribute : Attribute
	{
		/// <summary>
		/// Empty constructor, because the attribute has no settings to configure.
		/// </summary>
		public ProGridsNoSnapAttribute() {}
	}
	
	/**
	 *	Applying the ProGridsConditionalSnap attribute tells ProGrids that
	 *	this component defines specific conditions when snapping is applicable,
	 *	usually in the form of a public property.
	 */
	[AttributeUsageAttribute(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ProGridsConditionalSnapAttribute : Attribute
	{
		public ProGridsConditionalSnapAttribute() {}
	}
}
