/*
 * Garage button for one upgrade slot, identified by type and index, that previews, equips or buys
 * that upgrade on the car customization. A click previews the upgrade: an unbought one is marked
 * Selected, and the car is flagged to reload when the button is disabled. Buying through
 * EquipUpgrade(true) marks the upgrade owned and the button Normal. Sound upgrades share one
 * static looping AudioSource on the listener's object, which plays the selected upgrade's clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeButton : MenuButtonBase {

	public int index;
	private CarCustomization carCustom;
	public ButtonStates button;
	public CarUpgrades.UpgradeType type;
	public CarUpgrades.BuyableItem upgrade;
	/// <summary>
	/// Shared by all buttons and created by the first sound upgrade that is set up; OnDisable
	/// destroys it, so a later setup creates a new one.
	/// </summary>
	private static AudioSource upgradeAudio;
	
	private bool reloadCar = false;
	
	void Start () {
		carCustom = Utils.FindSceneObject<CarCustomization>();
		SetupSound();

		if(button.state == ButtonStates.State.Locked) {
			GetComponent<UIButtonSound>().enabled = false;
		}
	}

	void SetupSound() {
		if(upgrade is CarUpgrades.SoundUpgrade) {
			if(upgradeAudio == null) {
				var listener = Utils.FindSceneObject<AudioListener>();
				upgradeAudio = listener.gameObject.AddComponent<AudioSource>() as AudioSource;
				upgradeAudio.loop = true;
				upgradeAudio.volume = NGUITools.soundVolume;
			}

			if(IsUpgradeSelected()) {
				upgradeAudio.clip = (upgrade as CarUpgrades.SoundUpgrade).sounds[2];
				if(!upgradeAudio.clip) {
					Debug.LogError(name);
				}
				upgradeAudio.Play();
			}
		}
	}

	public bool IsBought()
	{
		return carCustom.carUpgradesConfig.GetUpgradeState(type, index) == CarUpgradesConfig.State.Owned;
	}

	public bool IsUpgradeSelected() {
		return carCustom.GetCarConfig().GetUpgrade(type) == index;
	}

	public void SetPriceLabels(string price) {
		List<Transform> prices = Utils.GetChilds(transform, "Price");
		foreach(Transform child in prices) {
			var label = child.GetComponent<UILabel>();
			// An empty price means owned, so the labels show the owned text and the coin icons are
			// hidden.
			label.text = price.Length == 0 ? LocalizationUtils.GarageOwned : price;
		}

		if(price.Length > 0) return;

		List<Transform> coins = Utils.GetChilds(transform, "Coin");
		foreach(Transform child in coins) {
			child.gameObject.SetActive(false);
		}
	}

	private void OnClick() {
		transform.parent.GetComponent<ButtonPanel>().CloseButtons();

		if(button.state == ButtonStates.State.Locked) return;

		EquipUpgrade(false);
		if(!IsBought()) {
			button.state = ButtonStates.State.Selected;
		}
	}

	public void EquipUpgrade(bool buyUpgrade) {
		if(buyUpgrade) {
			carCustom.carUpgradesConfig.SetUpgradeState(type, index, CarUpgradesConfig.State.Owned);
			if(upgrade is CarUpgrades.PerformanceBuyableItem) {
				carCustom.playerInfo.SetTurbo(true);
			}
		}
		else if(carCustom.carUpgradesConfig.GetUpgradeState(type, index) == CarUpgradesConfig.State.BuyableNew) {
			carCustom.carUpgradesConfig.SetUpgradeState(type, index, CarUpgradesConfig.State.Buyable);
		}
		
		bool value = buyUpgrade || IsBought();
		carCustom.SetUpgrade(type, index, value);
		// The reload is flagged only when an unowned item was previewed, so the car goes back to
		// its owned setup on disable.
		reloadCar = !value;

		menuController.UpdatePerformanceBars();

		if(value) {
			button.state = ButtonStates.State.Normal;
		}

		SetupSound();
	}
	
	void OnDisable() {
		if(reloadCar) {
			reloadCar = false;
			if(carCustom != null) {
				carCustom.ReloadCar();
			}
		}

		Destroy(upgradeAudio);
	}
}
