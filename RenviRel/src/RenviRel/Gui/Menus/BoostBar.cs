using ZalvaTor.Core.Managers;
using RenviRel.Gameplay.Boosts;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
	/// <summary>
	/// Shows the icons of the boosts in storage, one renderer per boost slot.
	/// </summary>
	public class BoostBar : MonoBehaviour
	{
		public SpriteRenderer[] Icons;

		/// <summary>
		/// Redrawn every frame, because the boost shop changes the storage while the bar is shown.
		/// </summary>
		private void Update()
		{
			CarBoostStorage boostStorage = Manager<GarageManager>.Instance.BoostStorage;
			for (int i = 0; i < Icons.Length; i++)
			{
				CarBoost boost = i < boostStorage.MaxSlots ? boostStorage.GetBoost(i) : null;
				Icons[i].sprite = boost != null ? boost.Icon : null;
			}
		}
	}
}
