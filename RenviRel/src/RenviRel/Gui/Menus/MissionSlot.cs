using ZalvaTor.Gui.Components;
using RenviRel.Gameplay.Missions;
using UnityEngine;

namespace RenviRel.Gui.Menus
{
	/// <summary>
	/// A button for one derby event in the mission selection, showing the event's title.
	/// </summary>
	public class MissionSlot : Button
	{
		public DerbyMission Mission;
		public TextMesh TextTitle;
		public GameObject SelectedHighlight;

		/// <summary>
		/// Also shows the mission's title (GuiComponent runs it on Start).
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();
			TextTitle.text = Mission.Title;
		}

		public void SetSelected(bool selected)
		{
			SelectedHighlight.SetActive(selected);
		}
	}
}
