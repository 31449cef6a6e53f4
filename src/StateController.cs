using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Menu navigation, in the menu scene and in the race's pause menu: the current page, the back
/// stack and the display conditions of page switches. Pages slide in and out through
/// UIAnimationController when the scene has one and both slide positions are set; otherwise they
/// are switched on and off at once.
/// </summary>
public class StateController : MonoBehaviour
{
	/// <summary>
	/// Serialized in scenes, so new values go at the end.
	/// </summary>
	public enum DisplayCondition
	{
		Always,
		LoggedIn,
		NotLoggedIn,
		ConnectionExists,
		ConnectionError,
		DataJustReceived,
		TournamentChanged,
		TournamentFinished,
		TournamentRunning,
		ShowStandings,
		ShouldGetSponsor,
		ScoreDataIsLive,
		InSponsorTop,
		CareerMode,
		PracticeMode,
		BonusMode,
		SpecialMode,
	}

	/// <summary>
	/// The page shown first; every scene sets it.
	/// </summary>
	public Page startPage;
	/// <summary>
	/// Off-screen positions: a new page comes in from the right and the old one leaves to the
	/// left; going back it is the other way round. Pages slide to the object named
	/// "TargetCenter".
	/// </summary>
	public Transform leftPosition;
	public Transform rightPosition;

	public List<Page> backPages = new List<Page>();
	public List<Page> defaultBacks = new List<Page>();

	private Page current;
	private int lastBackFrame = -1;

	private MenuController menu_;
	private ServerController server_;

	public Page currentPage
	{
		get
		{
			if (current == null)
			{
				current = startPage;
			}
			return current;
		}
	}

	// Looked up on use: the race scene has neither, and the menu scene may build them later.
	MenuController menu
	{
		get
		{
			if (menu_ == null)
			{
				menu_ = Utils.FindSceneObject<MenuController>(true);
			}
			return menu_;
		}
	}

	ServerController server
	{
		get
		{
			if (server_ == null)
			{
				server_ = Utils.FindSceneObject<ServerController>(true);
			}
			return server_;
		}
	}

	/// <summary>
	/// Conditions on menu or server state are false where there is no menu or server (the race
	/// scene).
	/// </summary>
	public bool ShouldDisplayPage(DisplayCondition c)
	{
		if (c == DisplayCondition.Always)
		{
			return true;
		}
		MenuController m = menu;
		ServerController s = server;
		switch (c)
		{
			case DisplayCondition.ConnectionExists:
				return s != null && s.connectionExist;
			case DisplayCondition.DataJustReceived:
				return s != null && s.dataJustReceived;
		}
		if (m == null)
		{
			return false;
		}
		switch (c)
		{
			case DisplayCondition.LoggedIn:
				return m.GetLoginStatus();
			case DisplayCondition.NotLoggedIn:
				return !m.GetLoginStatus();
			case DisplayCondition.ConnectionError:
				return m.HasConnectionError();
			case DisplayCondition.TournamentChanged:
				return m.TournamentChanged();
			case DisplayCondition.TournamentFinished:
				return m.IsTournamentFinished();
			case DisplayCondition.TournamentRunning:
				return !m.IsTournamentFinished();
			case DisplayCondition.ShowStandings:
				return m.showStandings;
			case DisplayCondition.ShouldGetSponsor:
				return m.shouldGetSponsor;
			case DisplayCondition.ScoreDataIsLive:
				return m.scoreDataIsLive;
			case DisplayCondition.InSponsorTop:
				return m.IsInTop(MenuController.kLastSponsorPercent);
			case DisplayCondition.CareerMode:
				return m.IsModeSet(MenuController.PlayMode.Career);
			case DisplayCondition.PracticeMode:
				return m.IsModeSet(MenuController.PlayMode.Practice);
			case DisplayCondition.BonusMode:
				return m.IsModeSet(MenuController.PlayMode.Bonus);
			case DisplayCondition.SpecialMode:
				return m.IsModeSet(MenuController.PlayMode.Special);
		}
		return false;
	}

	/// <summary>
	/// Shows next and puts the current page on the back stack. A page that is already on the
	/// stack is returned to instead, dropping the pages above it.
	/// </summary>
	public void SwitchNextPage(Page next)
	{
		Page old = currentPage;
		if (next == null || next == old)
		{
			return;
		}

		OwnBackPages();
		int i = backPages.IndexOf(next);
		if (i >= 0)
		{
			backPages.RemoveRange(i, backPages.Count - i);
		}
		else if (old != null)
		{
			backPages.Add(old);
		}
		// Returning to a page on the stack slides like going back.
		ShowPage(old, next, i < 0);
	}

	/// <summary>
	/// Returns to the last page on the back stack; nothing happens when it is empty. Only the
	/// first call in a frame counts, since several back handlers may see the same Escape key.
	/// </summary>
	public void GoBack()
	{
		if (backPages.Count == 0 || lastBackFrame == Time.frameCount)
		{
			return;
		}
		lastBackFrame = Time.frameCount;

		OwnBackPages();
		Page previous = backPages[backPages.Count - 1];
		backPages.RemoveAt(backPages.Count - 1);
		ShowPage(currentPage, previous, false);
	}

	/// <summary>
	/// MenuController may hand over defaultBacks itself as the back stack; it is copied before
	/// any change so the defaults stay intact.
	/// </summary>
	void OwnBackPages()
	{
		if (backPages == defaultBacks)
		{
			backPages = new List<Page>(defaultBacks);
		}
	}

	void ShowPage(Page old, Page next, bool forward)
	{
		current = next;

		UIAnimationController animation = Utils.FindSceneObject<UIAnimationController>(true);
		GameObject center = GameObject.Find("TargetCenter");
		if (animation != null && center != null && leftPosition != null && rightPosition != null)
		{
			animation.SwitchMenu(next.gameObject, forward ? rightPosition : leftPosition, center.transform, 0);
			// A page that was switched off by hand is not slid out again.
			if (old != null && old.gameObject.activeSelf)
			{
				animation.SwitchMenu(old.gameObject, center.transform, forward ? leftPosition : rightPosition, 0);
			}
		}
		else
		{
			if (old != null)
			{
				old.gameObject.SetActive(false);
			}
			next.gameObject.SetActive(true);
		}

		MenuController m = menu;
		if (m != null)
		{
			m.SetPageTitle(next);
			// A pending message is shown once, on this visit.
			if (next.extraPage != null)
			{
				m.AddExtraMessage(next.extraPage);
				next.extraPage = null;
			}
			if (next.extraBonusPage != null && m.IsModeSet(MenuController.PlayMode.Bonus))
			{
				m.AddExtraMessage(next.extraBonusPage);
				next.extraBonusPage = null;
			}
		}
	}
}
