using System;
using System.Collections.Generic;
using RenviRel.Management.CarManagement.Upgrading;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage.Components
{
	/// <summary>
	/// Upgrade category roots that share one paywall timer spot.
	/// </summary>
	[Serializable]
	public class UpgradeGroup
	{
		public string Name;
		public List<Transform> Transforms;
		public Transform TimerRoot;
		/// <summary>
		/// Filled at runtime by CarUpgradeSelector.
		/// </summary>
		[NonSerialized]
		public List<CarUpgrade> Upgrades;
	}
}
