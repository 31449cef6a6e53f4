using System;
using UnityEngine;

/// <summary>
/// The visual state of a menu button. Each state has a child object named after it (e.g.
/// "Locked", "Green"); the child of the current state is shown and the other state children are
/// hidden. Children with other names are left alone.
/// </summary>
public class ButtonStates : MonoBehaviour
{
	/// <summary>
	/// Serialized in scenes (SetButtonState.targetState), so new values go at the end.
	/// </summary>
	public enum State
	{
		Normal,		// available; an owned item
		Locked,		// unavailable
		Green,		// the current or highlighted one
		Completed,	// a finished stage
		Empty,		// already used, e.g. the crowd support post is made
		Selected,	// an item tried on but not owned, offered for purchase
		Buyable,	// an item for sale
		BuyableNew,	// an item for sale that has just been unlocked
	}

	private State state_ = State.Normal;

	public State state
	{
		get { return state_; }
		set
		{
			state_ = value;
			Refresh();
		}
	}

	void Start()
	{
		Refresh();
	}

	void Refresh()
	{
		foreach (Transform child in transform)
		{
			if (Enum.IsDefined(typeof(State), child.name))
			{
				child.gameObject.SetActive(child.name == state_.ToString());
			}
		}
	}

	/// <summary>
	/// The button look for an item's ownership state.
	/// </summary>
	public static State ConvertState(CarUpgradesConfig.State s)
	{
		switch (s)
		{
			case CarUpgradesConfig.State.Owned:
				return State.Normal;
			case CarUpgradesConfig.State.Buyable:
				return State.Buyable;
			case CarUpgradesConfig.State.BuyableNew:
				return State.BuyableNew;
			default:
				return State.Locked;
		}
	}

	/// <summary>
	/// Shows the child "New" marker while any car or upgrade is newly unlocked and not yet looked
	/// at (BuyableNew).
	/// </summary>
	public void CheckNew()
	{
		CarCustomization custom = Utils.FindSceneObject<CarCustomization>();
		CarUpgradesConfig config = custom.carUpgradesConfig;
		bool hasNew = false;

		for (int i = 0; i < custom.carUpgrades.cars.Length; i++)
		{
			hasNew |= config.GetCarState(i) == CarUpgradesConfig.State.BuyableNew;
		}
		foreach (CarUpgrades.UpgradeType type in Enum.GetValues(typeof(CarUpgrades.UpgradeType)))
		{
			for (int i = 0; i < custom.carUpgrades.GetUpgrades(type).Length; i++)
			{
				hasNew |= config.GetUpgradeState(type, i) == CarUpgradesConfig.State.BuyableNew;
			}
		}

		Transform marker = Utils.FindChild(transform, "New");
		if (marker != null)
		{
			marker.gameObject.SetActive(hasNew);
		}
	}
}
