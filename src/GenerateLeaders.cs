/*
 * Fills a four-slot leaderboard podium from the scene's MenuController. OnEnable resets the menu
 * to page zero, then either locks the leader button when there are no scores or builds page zero.
 * GenerateInfo rebuilds all four slots for a given page. Each slot is cleared and then given a
 * fresh prefab instance, whose labels and background sprite come from the score entry at that
 * slot's index.
 */
using UnityEngine;

public class GenerateLeaders : MonoBehaviour
{
	public GameObject leaderPrefab;
    public Transform place1;
    public Transform place2;
    public Transform place3;
    public Transform place4;
    public GameObject buttonNext;
    public GameObject buttonPrev;

    public Color userColor;

    public ButtonStates leaderState;

    private MenuController menu;

    private string goldSprite = "Page25e-Button2-Gold";
    private string silverSprite = "Page25e-Button2-Silver";
    private string bronzeSprite = "Page25e-Button3-Bronze";

    void Awake()
    {
        menu = Utils.FindSceneObject<MenuController>();
    }

    void OnEnable()
    {
        menu.SetCurrentLeadersPage(0);

        if (menu.GetScoresData() == null || menu.GetScoresData().Count == 0)
        {
            leaderState.state = ButtonStates.State.Locked;
        }
        else
        {
            leaderState.state = ButtonStates.State.Normal;
            GenerateInfo(0);
        }
    }
    /// <summary>
    /// Instantiate Leader on the Podium, 4 per page
    /// </summary>
    public void GenerateInfo(int page)
    {
        // Slot indices run from page*4 to page*4+3, so page 2 shows entries 8 to 11.
        GeneratePlayer(page*4, place1);
        GeneratePlayer(page * 4 + 1, place2);
        GeneratePlayer(page * 4 + 2, place3);
        GeneratePlayer(page * 4 + 3, place4);
        // Both arrows follow one rule: they are shown only when the menu reports more than one
        // page.
        buttonPrev.SetActive(menu.GetPageCount() > 1);
        buttonNext.SetActive(menu.GetPageCount() > 1);

    }
    private void GeneratePlayer(int index, Transform place)
    {
		// Old children are removed first, so a slot with no leader at this index ends up empty.
		if (place.childCount > 0) {
			foreach (Transform child in place) {
				Destroy(child.gameObject);
			}
		}

        PlayerScoreData leader = menu.GetLeaderScore(index);

        if (leader != null)
        {
			GameObject newPodiumPlace = Instantiate(leaderPrefab, place.position, place.rotation) as GameObject;
            newPodiumPlace.transform.parent = place;
            newPodiumPlace.transform.localScale = leaderPrefab.transform.localScale;

            UILabel placeNumber = Utils.FindChild(newPodiumPlace.transform, "PlaceNumber").GetComponent<UILabel>();
            placeNumber.text = ButtonPanel.TwoDigitNo(leader.position);

            UILabel score = Utils.FindChild(newPodiumPlace.transform, "Score").GetComponent<UILabel>();
            score.text = leader.Score;
			
			UILabel userName = Utils.FindChild(newPodiumPlace.transform, "UserName").GetComponent<UILabel>();
            userName.SetTextWithLanguage(leader.Name);
			// The player's place is compared with index + 1 because index is zero-based while
			// places start at one.
			if (menu.GetPlayerPlace() == index + 1)
			{
				score.color = userName.color = placeNumber.color = userColor;
			}
			UISprite leaderback = Utils.FindChild(newPodiumPlace.transform, "PlaceBackground").GetComponent<UISprite>();
			// Only the first three indices overall get gold, silver and bronze; slots on later
			// pages keep the prefab's own sprite.
			if (index == 0)
			{
				leaderback.spriteName = goldSprite;
			}
			if (index == 1)
			{
				leaderback.spriteName = silverSprite;
			}
			if (index == 2)
			{
				leaderback.spriteName = bronzeSprite;
			}
        }
    }
    /// <summary>
    /// Writes every score entry to the log.
    /// </summary>
    private void DebugScores()
    {
        for (int i = 0; i < menu.GetScoresData().Count; i++)
        {
            PlayerScoreData leader = menu.GetLeaderScore(i);
            Debug.Log("log datat: " + leader.Name + ", " + leader.position + ", " + leader.Score);
        }
        Debug.Log("=========");
    }
}
