/*
 * Prepares the boost shop so the player can buy a nitro boost. On entering, it finds the nitro buy
 * button and refunds and clears any boosts already stored. It then tops up the player's currency
 * if it is below one boost price and points a tooltip at that button. The one-shot click handler
 * restricts interaction to the shop's start button and moves the tooltip there. Leaving the menu
 * advances to the nitro gameplay step.
 */
using System;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Shop;
using RenviRel.Management.Statistics;
using RenviRel.Gameplay.Boosts;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Management.CarManagement;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Management.Tutorial.Steps
{
public class Step4BoostSelect : TutorialStep
{
	private ZalvaTor.Gui.Components.Button buttonBuyNitro;
	
	public Step4BoostSelect() : base(typeof(RenviRel.Gui.Menus.BoostShop.BoostShopMenu)) {}
	
	public override void OnEnteredContext()
	{
		base.OnEnteredContext();
		// This must run before the tooltip call and GetInteractableComponents, because both use
		// buttonBuyNitro.
		CacheButtons();
		
		PlayerProfile playerProfile = PlayerProfile.Instance;
		GarageManager gm = Manager<GarageManager>.Instance;
		CarBoostStorage cbs = gm.BoostStorage;
		
		if (cbs.BoostCount > 0)
		{
			//return the player's boosts
			ShopManager shopManager = Manager<ShopManager>.Instance;
			// Each stored boost is refunded at the shop's single boost price; for example, 3
			// boosts at a price of 50 return 150.
			int costs = cbs.BoostCount * BoostShopMenu.BoostPrice;
			Debug.Log("Refunding " + costs + " " + shopManager.VCNamePlural + " for clearing boosts.");
			cbs.Clear();
			cbs.SaveToPlayerPrefs();
			
			playerProfile.VCAmount += costs;
			playerProfile.Save();
			
			BoostShopMenu bsm = GetMenu<RenviRel.Gui.Menus.BoostShop.BoostShopMenu>();
			bsm.Refresh();
		}
		
		// One boost price is added whenever the balance cannot pay for a boost; for example, 20
		// with a price of 50 becomes 70.
		if (playerProfile.VCAmount < BoostShopMenu.BoostPrice)
		{
			playerProfile.VCAmount += BoostShopMenu.BoostPrice;
			playerProfile.Save();
		}
		
		string text = "This is the place to get some\nextra boosts. Press the BUY-button\nunder the NITRO symbol.";
		TutorialManager.ShowToolTip(text, buttonBuyNitro, new Vector2(0.1f, 0.73f), Vector3.zero);
	}
	
	public override void OnLeftContext()
	{
		base.OnLeftContext();
		TutorialManager.SetStep(new Step5Nitro());
	}
	
	private void CacheButtons()
	{
		RenviRel.Gui.Menus.BoostShop.BoostShopMenu bsm = GetMenu<RenviRel.Gui.Menus.BoostShop.BoostShopMenu>();
		GarageManager gm = Manager<GarageManager>.Instance;
		
		CarBoost nitroBoost = gm.GetCarBoostByID("NITRO_001");
		// If the nitro boost or its display is not found, buttonBuyNitro keeps its previous value
		// and no handler is attached.
		if (nitroBoost == null) return;
			
		BoostDisplay[] boostDisplays = bsm.BoostDisplays;
		// Displays are matched by reference against the boost object returned by the garage
		// manager.
		int index = Array.FindIndex(boostDisplays, (BoostDisplay bd) => bd.Boost == nitroBoost);
		
		if (index == -1) return;
		
		BoostDisplay boostDisplay = boostDisplays[index];
		buttonBuyNitro = boostDisplay.ButtonBuy;
		buttonBuyNitro.OnClicked += OnBuyNitroButtonClicked;
	}
	
	private void OnBuyNitroButtonClicked(ZalvaTor.Gui.Components.GuiComponent sender)
	{
		buttonBuyNitro.OnClicked -= OnBuyNitroButtonClicked;
		RenviRel.Gui.Menus.BoostShop.BoostShopMenu bsm = GetMenu<RenviRel.Gui.Menus.BoostShop.BoostShopMenu>();
		
		TutorialManager.SetInteractableComponents(new GuiComponent[] {bsm.ButtonStart});

		string text = "Good job. Press here to start\nthe mayhem!";
		TutorialManager.ShowToolTip(text, bsm.ButtonStart, new Vector2(0.95f, 0.25f), new Vector2(1f, 1f));
	}
	
	public override GuiComponent[] GetInteractableComponents()
	{
		return new ZalvaTor.Gui.Components.GuiComponent[1] {buttonBuyNitro};
	}
}
}
