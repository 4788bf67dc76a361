using System.Collections.Generic;
using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Gui.Components
{
	/// <summary>
	/// A row of page buttons marking the current page; pressing one selects its page.
	/// </summary>
	public class Carousel : MonoBehaviour
	{
		public delegate void PageEventHandler(int page);

		/// <summary>
		/// Raised when the player presses a page button, with its 0-based page.
		/// </summary>
		public event PageEventHandler OnPageSelected;

		/// <summary>
		/// A button with a SpriteRenderer.
		/// </summary>
		public Button PageButtonPrefab;
		public float PageSpacing = 0.15f;
		public Color ColorCurrentPage = Color.white;
		public Color ColorOtherPage = Color.gray;

		private List<Button> pageButtons = new List<Button>();

		public void SetTotalPages(int totalPages)
		{
			for (int i = 0; i < totalPages; i++)
			{
				int page = i;
				Button button = Instantiate(PageButtonPrefab);
				button.transform.parent = transform;
				button.transform.localPosition = Vector3.right * (i - (totalPages - 1) / 2f) * PageSpacing;
				button.transform.localRotation = Quaternion.identity;
				button.transform.localScale = Vector3.one;
				button.OnClicked += sender =>
				{
					if (OnPageSelected != null)
						OnPageSelected(page);
				};

				pageButtons.Add(button);
			}
		}

		/// <summary>
		/// Marks the page; it raises no event.
		/// </summary>
		public void SetPage(int page)
		{
			for (int i = 0; i < pageButtons.Count; i++)
				pageButtons[i].GetComponent<SpriteRenderer>().color = i == page ? ColorCurrentPage : ColorOtherPage;
		}
	}
}
