using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A garage panel listing the current car's upgrades of one type. It builds one UpgradeButton
/// per item as its direct children (UpgradeButton finds the panel as its parent) and keeps their
/// states, prices and thumbnails in line with CarUpgradesConfig.
/// </summary>
public class ButtonPanel : MonoBehaviour
{
	public CarUpgrades.UpgradeType type;
	/// <summary>
	/// Template of a button: an UpgradeButton with ButtonStates on the same object.
	/// </summary>
	public UpgradeButton buttonPrefab;
	/// <summary>
	/// Local offset from one button to the next.
	/// </summary>
	public Vector3 buttonSpacing = new Vector3(0, -100, 0);

	private List<UpgradeButton> buttons = new List<UpgradeButton>();
	private CarCustomization carCustom;

	void OnEnable()
	{
		UpdateButtons();
	}

	/// <summary>
	/// Rebuilds the button list for the current car and refreshes every button.
	/// </summary>
	public void UpdateButtons()
	{
		if (carCustom == null)
		{
			carCustom = Utils.FindSceneObject<CarCustomization>(true);
		}
		// Nothing to show until the garage car is set up.
		if (carCustom == null || carCustom.GetCarConfig() == null)
		{
			return;
		}

		CarUpgrades.BuyableItem[] items;
		int[] indices;
		carCustom.GetCurrentCarUpgrades(type, out items, out indices);

		while (buttons.Count < items.Length)
		{
			UpgradeButton b = Instantiate(buttonPrefab) as UpgradeButton;
			b.transform.parent = transform;
			b.transform.localPosition = buttonSpacing * buttons.Count;
			b.transform.localScale = buttonPrefab.transform.localScale;
			b.name = type.ToString() + "Button" + buttons.Count;
			b.gameObject.SetActive(true);
			buttons.Add(b);
		}

		for (int i = 0; i < buttons.Count; i++)
		{
			UpgradeButton b = buttons[i];
			b.gameObject.SetActive(i < items.Length);
			if (i >= items.Length)
			{
				continue;
			}

			b.type = type;
			b.index = indices[i];
			b.upgrade = items[i];
			b.button = b.GetComponent<ButtonStates>();
			RefreshButton(b);
		}
	}

	/// <summary>
	/// Returns tried-on (Selected) buttons to their ownership state.
	/// </summary>
	public void CloseButtons()
	{
		foreach (UpgradeButton b in buttons)
		{
			if (b.button.state == ButtonStates.State.Selected)
			{
				b.button.state = ButtonStates.ConvertState(carCustom.carUpgradesConfig.GetUpgradeState(b.type, b.index));
			}
		}
	}

	void RefreshButton(UpgradeButton b)
	{
		CarUpgradesConfig.State itemState = carCustom.carUpgradesConfig.GetUpgradeState(b.type, b.index);
		b.button.state = ButtonStates.ConvertState(itemState);

		// Coins hidden for an owned item on another car come back before the price is set.
		foreach (Transform coin in Utils.GetChilds(b.transform, "Coin"))
		{
			coin.gameObject.SetActive(true);
		}
		b.SetPriceLabels(itemState == CarUpgradesConfig.State.Owned ? string.Empty : "" + b.upgrade.price);

		UITexture thumb = b.GetComponentInChildren<UITexture>();
		if (thumb != null)
		{
			bool locked = itemState == CarUpgradesConfig.State.Locked;
			thumb.mainTexture = locked ? b.upgrade.thumbTexLocked : b.upgrade.thumbTex;
			CarUpgrades.ColorBuyableItem colorItem = b.upgrade as CarUpgrades.ColorBuyableItem;
			thumb.color = colorItem != null ? colorItem.buttonColor : Color.white;
		}
	}

	/// <summary>
	/// The number with at least two digits, e.g. 1 gives "01".
	/// </summary>
	public static string TwoDigitNo(int n)
	{
		return n.ToString("00");
	}
}
