using System.Collections;
using UnityEngine;

public class SetStageNames : MonoBehaviour
{
	private MenuController menuController;
	public RedirectLabel stageLabel1;
	public RedirectLabel stageLabel2;

	void Awake()
	{
		menuController = Utils.FindSceneObject<MenuController>();
	}

	void OnEnable()
	{
		StartCoroutine(SetNamesDelayed());
	}

	void Update()
	{
	}

	/// <summary>
	/// Fills both stage labels with the localized country name after a short wait.
	/// </summary>
	IEnumerator SetNamesDelayed()
	{
		// Data gets reset onEnable: we delay setting the names to make sure the changes stick
		yield return new WaitForSeconds(0.1f);
		// Each format string takes the country name as its single argument.
		stageLabel1.text = string.Format(LocalizationUtils.CountryQualif2Lines, menuController.GetCountryLoc());
		stageLabel2.text = string.Format(LocalizationUtils.CountryFinal2Lines, menuController.GetCountryLoc());
		Debug.LogWarning("Stage label : " + stageLabel2.text);
	}
}
