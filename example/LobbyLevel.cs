/*
 * Builds the lobby's object tree under one inactive root, then activates it, so each component
 * finds its references already assigned. Every object comes from Child; Label adds a UILabel and,
 * given a key, a UILocalize; Button adds a ClickAction that holds the callback. Label and Button
 * return what they make, so callers keep it in a field or nest more objects under it. Objects made
 * with active false stay hidden, and out of GameObject.Find, until something activates them.
 */
using System;
using UnityEngine;

/// <summary>
/// Stands in for NGUI's UIButton onClick list, which the scene file would fill: a click runs the
/// wired call.
/// </summary>
public class ClickAction : MonoBehaviour
{
	/// <summary>
	/// Takes no arguments, so any state it needs is captured, as in the purchase button's lambda.
	/// </summary>
	public Action action;

	/// <summary>
	/// Found by name through SendMessage("OnClick"), so renaming it stops every click.
	/// </summary>
	void OnClick()
	{
		action();
	}
}

/// <summary>
/// The lobby scene as the engine would load it: its objects and the references between them.
/// </summary>
public static class LobbyLevel
{
	public static GameObject Build()
	{
		// Built inactive and switched on at the end, so every Awake sees its references set, as at
		// a scene load.
		GameObject root = new GameObject("Lobby");
		root.SetActive(false);

		LobbyManager lobby = Child(root, "LobbyManager").AddComponent<LobbyManager>();
		// The LobbyManager's own object is the parent of all the lobby's pop-ups, buttons and
		// labels.
		GameObject ui = lobby.gameObject;

		// Created inactive, so the purchase pop-up is off screen until activated.
		PopupPurchase purchasePopup = Child(ui, "PurchasePopup", false).AddComponent<PopupPurchase>();
		purchasePopup.nameLabel = Label(purchasePopup.gameObject, "PurchaseName", null);
		purchasePopup.priceLabel = Label(purchasePopup.gameObject, "PurchasePriceLabel", null);
		Button(purchasePopup.gameObject, "PurchaseOK", purchasePopup.OnPurchase);
		Button(purchasePopup.gameObject, "PurchaseCancel", purchasePopup.Cancel);

		GameObject body = Child(ui, "CharacterSelector");
		CharacterSelector selector = body.AddComponent<CharacterSelector>();
		lobby.currentBody = selector;

		selector.scroller = Child(body, "ModelScroller").AddComponent<ModelScroller>();
		// One decorator, a LockModelContainer, on its own child of the scroller.
		selector.scroller.stageDecorators = new CharacterStageDecorator[] { Child(selector.scroller.gameObject, "LockModels").AddComponent<LockModelContainer>() };

		GameObject nameObject = Child(body, "CharacterName");
		selector.nameLabel = nameObject.AddComponent<CharacterDependTexture>();
		selector.nameLabel.texture = nameObject.AddComponent<UITexture>();

		selector.abilityLabel = Child(body, "Ability").AddComponent<AbilityDescription>();
		selector.abilityLabel.icon = Child(selector.abilityLabel.gameObject, "AbilityIcon").AddComponent<UISprite>();
		selector.abilityLabel.label = Label(selector.abilityLabel.gameObject, "AbilityLabel", null);

		EventSymbol symbol = Child(body, "EventSymbol", false).AddComponent<EventSymbol>();
		symbol.tweener = symbol.gameObject.AddComponent<TweenScale>();
		// The symbol is set up for the Facebook character's id alone.
		symbol.targets = new int[] { CsvDataManager.Character.FACEBOOK_CHARACTER };
		selector.decorations = new CharacterSelectorGUIDecorator[] { symbol };

		selector.buttons = Child(body, "Buttons").AddComponent<StartButtonGroup>();
		selector.buttons.startButton = Button(selector.buttons.gameObject, "StartButton", selector.StartGame);
		// The lambda passes purchasePopup at click time, since the selector has no field holding
		// it.
		selector.buttons.purchaseButton = Button(selector.buttons.gameObject, "PurchaseButton", () => selector.OnPurchaseButtonClicked(purchasePopup));
		// A child of the purchase button, so deactivating that button also hides its price.
		selector.purchasePriceLabel = Label(selector.buttons.purchaseButton, "PurchasePrice", null);
		selector.buttons.lockedSign = Label(selector.buttons.gameObject, "LockedSign", "CHARACTER_LOCKED").gameObject;

		selector.quitPopup = Child(body, "QuitPopup", false).AddComponent<UIPopupBase>();
		Label(selector.quitPopup.gameObject, "QuitMessage", "QUIT_MESSAGE");
		Button(selector.quitPopup.gameObject, "QuitOK", Application.Quit);
		Button(selector.quitPopup.gameObject, "QuitCancel", selector.quitPopup.Cancel);

		CharacterUnlockPerformance unlock = body.AddComponent<CharacterUnlockPerformance>();
		unlock.scroller = selector.scroller;
		unlock.modelPosition = selector.scroller.transform;
		unlock.popupText = Label(body, "UnlockText", "CHARACTER_UNLOCKED").gameObject;
		// Child makes it active; it is switched off so the unlock text starts hidden.
		unlock.popupText.SetActive(false);
		unlock.animDuration = 1f;
		unlock.coupon = Child(body, "Coupon", false).AddComponent<TweenScale>();
		unlock.coupon.enabled = false;

		UIPopupBase attendance = Child(ui, "AttendancePopup", false).AddComponent<UIPopupBase>();
		AttendancePopup stamps = attendance.gameObject.AddComponent<AttendancePopup>();
		stamps.background = Child(attendance.gameObject, "AttendanceBackground").AddComponent<UITexture>();
		// The loop count comes from the array AttendancePopup creates; with a length of 3 it makes
		// Stamp1 to Stamp3, 1-based.
		for (int i = 0; i < stamps.stamps.Length; ++i)
		{
			stamps.stamps[i] = Label(attendance.gameObject, "Stamp" + (i + 1), null).gameObject;
			// Set directly because no key was given, so no UILocalize replaces it.
			stamps.stamps[i].GetComponent<UILabel>().text = "Day " + (i + 1) + " stamped";
		}
		Button(attendance.gameObject, "AttendanceClose", attendance.Close);
		lobby.attendancePopup = attendance;

		// Shown at the start when a finished collection reserved a prize; else it hides itself.
		EventPrizePopup prize = Child(ui, "EventPrizePopup").AddComponent<EventPrizePopup>();
		Button(prize.gameObject, "EventPrizeClose", prize.Close);

		GameObject tip = Child(ui, "TipLabel");
		tip.AddComponent<UILabel>();
		tip.AddComponent<TipLabel>();

		FacebookLoginButton facebook = Child(ui, "FacebookLoginButton").AddComponent<FacebookLoginButton>();
		// Keeps the label's UILocalize, not its UILabel.
		facebook.buttonText = Label(facebook.gameObject, "FacebookLabel", "SETTING_FACEBOOK_LOGIN").GetComponent<UILocalize>();

		AchievementButton achievement = Child(ui, "AchievementButton").AddComponent<AchievementButton>();
		// Wired without Button because the click target is the AchievementButton object itself,
		// not a new child.
		achievement.gameObject.AddComponent<ClickAction>().action = achievement.OnButtonClicked;

		// Objects still marked inactive stay hidden after this.
		root.SetActive(true);
		return root;
	}

	internal static GameObject Child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		// Parent first, so an active child waits for every ancestor to be active before it counts
		// as active in the hierarchy.
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	internal static UILabel Label(GameObject parent, string name, string key)
	{
		UILabel label = Child(parent, name).AddComponent<UILabel>();
		// With a null key the text is left for code to set.
		if (null != key)
		{
			label.gameObject.AddComponent<UILocalize>().key = key;
		}
		return label;
	}

	internal static GameObject Button(GameObject parent, string name, Action onClick)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<ClickAction>().action = onClick;
		return go;
	}
}
