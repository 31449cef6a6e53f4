/*
 * Buys the linked upgrade when the credits cover its price, charging only if it is not yet owned;
 * otherwise it opens the get-more-credits flow.
 */
using UnityEngine;

public class UpgradeBuyButton : MenuButtonBase
{
	public UpgradeButton upgradeButton;
	
	private void OnClick() {
		int credits = menuController.GetCredits();
		if(credits >= upgradeButton.upgrade.price) {
			if(!upgradeButton.IsBought()) {
				menuController.SetCredits(credits - upgradeButton.upgrade.price);
			}
			upgradeButton.SetPriceLabels(string.Empty);
			upgradeButton.EquipUpgrade(true);
		} else {
			menuController.GetMoreCredits();
		}
	}
}
