/*
 * Keeps the ownership state of every car and upgrade item in memory and mirrors it to PlayerPrefs,
 * one int key per item. GetInstance creates the single instance, which loads saved states, then
 * applies the milestone lock rules and saves. Each setter saves all states again. The state arrays
 * match the catalogue array lengths, with upgrades indexed by UpgradeType.
 */
using System;
using UnityEngine;

public class CarUpgradesConfig
{
    const string kPP_Car = "CarUpgradesConfig.Car";
    const string kPP_Upgrade = "CarUpgradesConfig.Upgrade";

    public enum State
    {
        Owned,
        Buyable,
        BuyableNew,
        Locked,
    }

    State[] cars;
    State[][] upgrades;

    static private CarUpgradesConfig s_instance;

    /// <summary>
    /// Sizes each state array from the catalogue so its indices match item indices, then loads the
    /// saved values.
    /// </summary>
    protected CarUpgradesConfig(CarUpgrades upgradesData)
    {
        if (s_instance != null)
        {
            throw new Exception("There is already CarUpgradesConfig instance");
        }

        s_instance = this;
        cars = new State[upgradesData.cars.Length];
        upgrades = new State[CarUpgrades.GetUpgradeTypeCount()][];
        foreach (CarUpgrades.UpgradeType type in Enum.GetValues(typeof(CarUpgrades.UpgradeType)))
        {
            upgrades[(int)type] = new State[upgradesData.GetUpgrades(type).Length];
        }

        Load();
    }

    static public CarUpgradesConfig GetInstance(CarUpgrades upgradesData, int currentMileStone)
    {
        if (s_instance == null)
        {
            s_instance = new CarUpgradesConfig(upgradesData);
            s_instance.UpdateLockedItems(currentMileStone, upgradesData);
        }

        return s_instance;
    }

    static private void Load(State[] states, String prefName)
    {
        for (int i = 0; i < states.Length; i++)
        {
            // The key is the prefix plus the index, e.g. "CarUpgradesConfig.Car2"; an item with no
            // saved value reads as Buyable.
            states[i] = (State)PlayerPrefs.GetInt(prefName + i, (int)State.Buyable);
        }
    }

    void Load()
    {
        Load(cars, kPP_Car);
        foreach (CarUpgrades.UpgradeType type in Enum.GetValues(typeof(CarUpgrades.UpgradeType)))
        {
            // type.ToString gives the enum name, so a spoiler key looks like
            // "CarUpgradesConfig.UpgradeSpoilers0".
            Load(upgrades[(int)type], kPP_Upgrade + type.ToString());
        }
    }

    static private void Save(State[] states, String prefName)
    {
        for (int i = 0; i < states.Length; i++)
        {
            PlayerPrefs.SetInt(prefName + i, (int)states[i]);
        }
    }

    void Save()
    {
        Save(cars, kPP_Car);
        foreach (CarUpgrades.UpgradeType type in Enum.GetValues(typeof(CarUpgrades.UpgradeType)))
        {
            Save(upgrades[(int)type], kPP_Upgrade + type.ToString());
        }
    }

    /// <summary>
    /// An item above the milestone becomes Locked, and once the milestone reaches it a stored
    /// Locked becomes BuyableNew. Owned and Buyable items at or below the milestone keep their
    /// state. Example: with unlockMilestone 3, an item reads Locked at milestone 2 and BuyableNew
    /// at 3.
    /// </summary>
    static private void UpdateLockedItems(int currentMileStone, CarUpgrades.BuyableItem[] items, State[] states, bool allowBuyableNewState)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (currentMileStone < items[i].unlockMilestone)
            {
                states[i] = State.Locked;
            }
            else if (states[i] == State.Locked)  // Last unlocked milestone - time to set correct state (Buyable)
            {
                states[i] = State.BuyableNew;
            }

            // Cars pass false, so they get Buyable instead of BuyableNew.
            if(!allowBuyableNewState && states[i] == State.BuyableNew)
            {
                states[i] = State.Buyable;
            }
        }
    }

    public void UpdateLockedItems(int currentMileStone, CarUpgrades carUpgrades)
    {
        UpdateLockedItems(currentMileStone, carUpgrades.cars, cars, false);
        foreach (CarUpgrades.UpgradeType type in Enum.GetValues(typeof(CarUpgrades.UpgradeType)))
        {
            UpdateLockedItems(currentMileStone, carUpgrades.GetUpgrades(type), upgrades[(int)type], true);
        }
        // Writes the results at once, so the next Load sees the updated locks.
        Save();
    }
    
    public State GetCarState(int index)
    {
        return cars[index];
    }

    public void SetCarState(int index, State state)
    {
        if (state == State.BuyableNew)
        {
            Debug.LogError("Cars should never have " + State.BuyableNew + " state");
        }
        cars[index] = state;
        // Every setter rewrites all car and upgrade keys, not just the changed one.
        Save();
    }

    public State GetUpgradeState(CarUpgrades.UpgradeType type, int index)
    {
        return upgrades[(int)type][index];
    }

    public void SetUpgradeState(CarUpgrades.UpgradeType type, int index, State state)
    {
        upgrades[(int)type][index] = state;
        Save();
    }
}
