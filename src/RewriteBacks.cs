/*
 * Replaces the state controller's list of back pages with the pages set here. This happens on
 * click or when enabled, depending on target, and only when the display condition allows it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewriteBacks : MonoBehaviour
{
	public enum Target
	{
		OnClick,
		OnEnable
	}

	public List<Page> newBacks;

	StateController stateController;
	public StateController.DisplayCondition whenToDisplay;

	public Target target;

	// Awake, not Start: OnEnable can run before Start.
	void Awake()
	{
		stateController = Utils.FindSceneObject<StateController>();
	}

	void Update()
	{
	}

	void OnClick()
	{
		if (target == Target.OnClick)
		{
			StartAction();
		}
	}

	void OnEnable()
	{
		if (target == Target.OnEnable)
		{
			StartAction();
		}
	}

	void StartAction()
	{
		if (!stateController.ShouldDisplayPage(whenToDisplay))
		{
			return;
		}
		// A new list is built, so later edits to newBacks do not change the controller's back
		// pages.
		stateController.backPages = new List<Page>(newBacks);
	}
}
