/*
 * Holds the two text meshes of one multiplier result row.
 */
using UnityEngine;

namespace RenviRel.Gui.Menus.GameModes.Endless
{
	public class MultiplierTextEntry : MonoBehaviour
	{

		public TextMesh TextMultiplier;
		public TextMesh TextMultiplication;

	}

}
