using System;
using UnityEngine;

/// <summary>
/// The upgrade chosen for each upgrade type on one car, stored in PlayerPrefs by car index.
/// </summary>
public class CarConfig
{
	const string kPP_Car = "CarConfig.Car";

	int carIndex;
	int[] upgrades = new int[CarUpgrades.GetUpgradeTypeCount()];

	public CarConfig(int carIndex)
	{
		this.carIndex = carIndex;
	}

	/// <summary>
	/// Keys are the prefix, the car index and the type name, e.g. "CarConfig.Car2.Rims".
	/// </summary>
	string Key(CarUpgrades.UpgradeType type)
	{
		return kPP_Car + carIndex + "." + type.ToString();
	}

	/// <summary>
	/// Reads the stored choices, dropping unsaved try-on changes. Nothing stored means index 0
	/// (the base item), except spoilers, whose first entries are the cars' own spoilers.
	/// </summary>
	public void Load()
	{
		foreach (CarUpgrades.UpgradeType type in Enum.GetValues(typeof(CarUpgrades.UpgradeType)))
		{
			int defaultIndex = type == CarUpgrades.UpgradeType.Spoilers ? carIndex : 0;
			upgrades[(int)type] = PlayerPrefs.GetInt(Key(type), defaultIndex);
		}
	}

	public int GetUpgrade(CarUpgrades.UpgradeType type)
	{
		return upgrades[(int)type];
	}

	/// <summary>
	/// save is false for a preview of an item that is not owned; Load reverts it.
	/// </summary>
	public void SetUpgrade(CarUpgrades.UpgradeType type, int index, bool save)
	{
		upgrades[(int)type] = index;
		if (save)
		{
			PlayerPrefs.SetInt(Key(type), index);
		}
	}
}
