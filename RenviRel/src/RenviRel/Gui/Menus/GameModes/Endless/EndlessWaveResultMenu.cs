/*
 * Shows the result of an endless wave: the wave score, then each score multiplier revealed one row
 * at a time while a bonus counter grows, and on Next rolls the bonus into the total score and
 * closes. Show must be called first, since it stores the score, wave result and multiplier list
 * that both coroutines read later. AddMultiplierLine stacks rows under EntriesRoot, and
 * ClearEntries removes them on the next Show. The score and bonus fields mirror the visible texts
 * and are written only through SetScore and SetBonusScore.
 */
using ZalvaTor.Gui.Components;
using RenviRel.Gameplay.GameModes.Derby.Endless;
using RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers;
using RenviRel.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui.Menu;
using RenviRel.Gui.Components;

namespace RenviRel.Gui.Menus.GameModes.Endless
{

	public class EndlessWaveResultMenu : ZalvaTor.Gui.Menu.Menu
	{
		/// <summary>
		/// Vertical gap between stacked multiplier rows: the first row sits at y 0, the second at
		/// -0.39 and the third at -0.78.
		/// </summary>
		private const float spacingY = 0.39f;

		public TextMesh TextScore;
		public TextMesh TextWaveScore;
		public TextMesh TextWaveScoreBonus;

		public MultiplierTextEntry MultiplierTextEntryPrefab;
		public Transform EntriesRoot;

		public ZalvaTor.Gui.Components.Button ButtonNext;
		public ZalvaTor.Gui.Components.Button ButtonClose;

		private int score;
		private EndlessWaveResult waveResult;
		private int bonusScore;
		private List<ScoreMultiplier> scoreMultipliers;
		/// <summary>
		/// Rows created for the current Show, kept so they can be destroyed before the next list is
		/// built.
		/// </summary>
		private List<MultiplierTextEntry> multiplierEntries = new List<MultiplierTextEntry>();

		public Action OnClosed;


		private void Awake()
		{
			ButtonNext.OnClicked += OnButtonNextClicked;
		}

		public override void OnUnstacked()
		{
			if (OnClosed != null)
				OnClosed();
		}

		private void OnButtonNextClicked(GuiComponent sender)
		{
			// Hiding Next keeps a second click from starting another transfer.
			ButtonNext.gameObject.SetActive(false);
			StartCoroutine(TransferBonusScore());
		}

		public void Show(int score, EndlessWaveResult waveResult, List<ScoreMultiplier> scoreMultipliers)
		{
			this.scoreMultipliers = scoreMultipliers;
			this.waveResult = waveResult;
			TextWaveScore.text = waveResult.Score.ToString();

			ButtonNext.gameObject.SetActive(true);
			ButtonClose.gameObject.SetActive(false);

			// Without this, rows from an earlier Show would stay on screen next to the new ones.
			ClearEntries();
			SetScore(score, false);
			// The bonus starts at zero because AddMultiplierLines adds each row's share to the
			// stored bonusScore.
			SetBonusScore(0, false);

			StartCoroutine(AddMultiplierLines(scoreMultipliers));
		}

		private void ClearEntries()
		{
			if (multiplierEntries.Count > 0)
			{
				for (int i = 0; i < multiplierEntries.Count; i++)
				{
					Destroy(multiplierEntries[i].gameObject);
				}

				multiplierEntries.Clear();
			}
		}

		private IEnumerator AddMultiplierLines(List<ScoreMultiplier> scoreMultipliers)
		{
			for (int i = 0; i < scoreMultipliers.Count; i++)
			{
				var scoreMultiplier = scoreMultipliers[i];
				yield return new WaitForSeconds(0.3f);

				AddMultiplierLine(scoreMultiplier);

				// Each row's share is the wave score raised by that multiplier alone, rounded up:
				// a wave score of 100 and a multiplier of 0.25 give 125, so 25 is added to the
				// bonus.
				int newScore = Mathf.CeilToInt(waveResult.Score * (scoreMultiplier.GetMultiplier() + 1f));
				int diff = newScore - waveResult.Score;
				SetBonusScore(bonusScore + diff, true);

			}

		}

		private void SetScore(int score, bool pulsate)
		{
			TextScore.text = score.ToString();
			this.score = score;
			if (pulsate)
			{
				var targetScale = Vector3.one * 1.2f;
				StartCoroutine(MotionTools.PulsateOnce(0.3f, (t) =>
				{
					TextScore.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t);
				}));
			}
			else
			{
				// Without a pulse, the scale is reset to 1 so the text is not left enlarged.
				TextScore.transform.localScale = Vector3.one;
			}
		}

		private void SetBonusScore(int bonusScore, bool pulsate)
		{
			this.bonusScore = bonusScore;
			TextWaveScoreBonus.text = bonusScore.ToString();
			if (pulsate)
			{
				var targetScale = Vector3.one * 0.8f;
				StartCoroutine(MotionTools.PulsateOnce(0.3f, (t) =>
				{
					TextWaveScoreBonus.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t);
				}));
			}
			else
			{
				TextWaveScoreBonus.transform.localScale = Vector3.one;
			}
		}

		private void AddMultiplierLine(ScoreMultiplier multiplier)
		{
			float y = 0f;
			if (multiplierEntries.Count > 0)
			{
				var lastEntry = multiplierEntries[multiplierEntries.Count - 1];
				y = lastEntry.transform.localPosition.y - spacingY;
			}

			var entry = Instantiate(MultiplierTextEntryPrefab);
			entry.transform.parent = EntriesRoot;
			entry.transform.localPosition = new Vector3(0f, y, 0f);

			entry.TextMultiplier.text = multiplier.ToString();
			// A passed multiplier shows its value plus one, so 0.25 appears as x1.25.
			entry.TextMultiplication.text = multiplier.Passed ? FormatMultiplier(multiplier.GetMultiplier() + 1f) : "FAILED";

			multiplierEntries.Add(entry);

			var targetScale = Vector3.one * 0.8f;
			StartCoroutine(MotionTools.PulsateOnce(0.3f, (t) =>
			{
				entry.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, t);
			}));
		}

		private IEnumerator TransferBonusScore()
		{
			// The final bonus comes from the combined multiplier applied directly as a factor, not
			// from the per-row shares: a wave score of 100 and a combined value of 1.5 give 150, a
			// bonus of 50.
			float combinedMultiplier = ScoreMultiplier.GetCombinedMultiplier(scoreMultipliers);
			int newWaveScore = Mathf.CeilToInt(waveResult.Score * combinedMultiplier);
			int bonusScore = newWaveScore - waveResult.Score;
			int newScore = score + bonusScore;

			// When there is no positive bonus, nothing rolls and the menu closes at once.
			if (bonusScore > 0)
			{
				StartCoroutine(TextMeshTools.RollCounter(TextScore, newScore, 1f));
				// The bonus counter rolls down to zero while the total rolls up over the same
				// second.
				StartCoroutine(TextMeshTools.RollCounter(TextWaveScoreBonus, 0, 1f));
				yield return new WaitForSeconds(1f);

				SetScore(newScore, true);
				yield return new WaitForSeconds(1f);
			}


			Manager<MenuManager>.Instance.DeactivateMenu();
		}

		private string FormatMultiplier(float multiplier)
		{
			return string.Format("x{0:0.00}", multiplier);
		}
	}

}
