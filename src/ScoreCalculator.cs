/*
 * Scores drifting while the car follows a line. Each frame Update picks the minigame or outside
 * factor, recomputes the speed, clipping and drift-length multipliers, and adds to a running drift
 * score held in the temp fields. That running score is banked into the totals when the drift ends
 * or the car leaves the line, and a collision can shrink or wipe it. A floating text spawned on
 * the car shows the running value and is animated away when banked or lost. When the line reports
 * finished, FinishGame banks what remains, writes the static RaceResults fields and loads the
 * menu.
 */
using UnityEngine;

public class ScoreCalculator : MonoBehaviour
{
    public const int kMaxClippingCoeff = 4;
    /// <summary>
    /// Nearest distance beyond which clipping gives no bonus; see CalcClippingMultiplier.
    /// </summary>
    public const int kMaxClippingDistance = 6;
    /// <summary>
    /// The drift-length multiplier stops growing at this value.
    /// </summary>
    public const int kMaxDriftLengthCoefficient = 4;

    public GameObject scoreTextPrefab;
    public GameObject scoreFactorTextPrefab;

    private CarWheelControl car;
    private DistanceCounter distCounter;
    private FollowTheLine followLine;
    private CarCustomization carCustomization;

    public GUIStyle guiStyle;
    public Texture texFollowTheLine;
    public Texture texFollowTheLineArabic;
    public Texture texFollowTheLineFrench;
    public Texture texArrow;

    /// <summary>
    /// Banked totals per category; the temp fields below hold the drift in progress until
    /// AddPointsPermanently adds them.
    /// </summary>
    internal int driftSkillPoints = 0;
    internal int speedTrapPoints = 0;
    internal float clippingFrontPoints = 0;
    internal float clippingRearPoints = 0;
    internal int smokePoints = 0;
    int stylePoints = 0;
    internal int penaltyPoints = 0;

    bool afterDrift;
    float driftEndTime;
    public float creditsEarnedFactor = 0.7f;

	/// <summary>
	/// Current speed divided by the car's top speed, refreshed each frame.
	/// </summary>
	internal float speedCoeff = 1;
    internal int clippingCoeff = 1;
    float driftStartTime = -1;
    /// <summary>
    /// A pause in drifting shorter than this many seconds continues the same drift.
    /// </summary>
    float driftGapTime = 0.67f;
    /// <summary>
    /// Seconds of drifting per multiplier step: the coefficient rises after 4, 8 and 12 seconds,
    /// reaching 4.
    /// </summary>
    float multInceaseTime = 4;
    internal float globalCoeff = 0.8f;
    private int driftLengthCoeff_ = 1;

    public float outsideGameScoreFactor = 0.23f;
    public float insideGameScoreFactor = 0.8f;

    /// <summary>
    /// Banked points; tempTotalPoints is the running drift shown on the popup.
    /// </summary>
    int totalPoints = 0;
    int tempTotalPoints = 0;
    float tempPoints = 0;
    float tempClipFront = 0;
    float tempClipRear = 0;
    float tempSpeed = 0;
    GameObject tempScore = null;
    GameObject scoreFactorText;

    bool showScore = false;
    /// <summary>
    /// Time of the last collision that wiped a drift; starts a one-second immunity.
    /// </summary>
    float zeroedTime = 0;
    /// <summary>
    /// Thousands already announced with a sound in the current drift.
    /// </summary>
    int thousands = 0;

    bool showLineText = false;
    float lineTextStartTime;
    float blinkFreq = 0.66f;
    bool blinkState = false;
    public CrowdAudio[] crowdAudios;
    public CarAudio carAudio;
	
	private InGameUIController inGameUIController;
	private bool gameFinished = false;
	
	
    /// <summary>
    /// Banked plus running points.
    /// </summary>
    public float publicPoints
    {
        get
        {
            return totalPoints + tempTotalPoints;
        }
    }
	
    internal int driftLengthCoeff
    {
        get { return driftLengthCoeff_; }
        // Every change, including the reset to 1, is forwarded to the crowd audio.
        set { driftLengthCoeff_ = value; SetCrowdVolume(); }
    }
    
    void Start()
    {        
        car = Utils.FindSceneObject<CarWheelControl>();
        distCounter = Utils.FindSceneObject<DistanceCounter>();
        followLine = Utils.FindSceneObject<FollowTheLine>();
        carCustomization = Utils.FindSceneObject<CarCustomization>();

        // Replaces any inspector-assigned array with every CrowdAudio found in the scene.
        crowdAudios = FindSceneObjectsOfType(typeof(CrowdAudio)) as CrowdAudio[];
        carAudio = Utils.FindSceneObject<CarAudio>();
		
		inGameUIController = Utils.FindSceneObject<InGameUIController>();
		
        globalCoeff = outsideGameScoreFactor;
    }

    void Update()
    {
        // Minigame drifting is worth more: 0.8 against 0.23 with the default factors.
        globalCoeff = followLine.IsInMinigame ? insideGameScoreFactor : outsideGameScoreFactor;

        CalcSpeedCoeff();
        CalcClippingMultiplier();
        CalcDriftLengthCoeff();
        UpdateShowScore();

        // gameFinished and the car's raceFinished flag both keep FinishGame from running twice.
        if (followLine.IsFinished && !car.raceFinished && !gameFinished)
        {
            FinishGame();
        }
    }

    void OnGUI()
    {
	
		if(!inGameUIController.CanShowInGameUI())
			return;
	
        // Layout scales with screen height relative to 556; on a 1112-pixel screen scale is 2,
        // border 20 and font size 128.
        float scale = Screen.height / 556f;
        float border = 10f * scale;
        guiStyle.fontSize = Mathf.FloorToInt(scale * 64);

        if (showLineText)
        {
            // The visible phase lasts blinkFreq seconds and the hidden phase 1 - blinkFreq, so
            // with 0.66 the text shows for 0.66 s and hides for 0.34 s.
            bool swap = Time.time - lineTextStartTime > (blinkState ? blinkFreq : 1f - blinkFreq);
            if (swap)
            {
                lineTextStartTime = Time.time;
                blinkState = !blinkState;
            }

            if (blinkState)
            {
                float texWidth = texFollowTheLine.width * scale / 3;
                float texHeight = GUIUtils.CalcH(texWidth, texFollowTheLine);
                Rect r = new Rect((Screen.width - texWidth) / 2, 6 * border + 90 * scale, texWidth, texHeight);
                GUI.DrawTexture(r, LocalizationUtils.Localize(texFollowTheLine, texFollowTheLineArabic, texFollowTheLineFrench));

                int dir = 0;
                if (GetFollowLineDir() < 0)
                {
                    dir = -1;
                }
                else if (GetFollowLineDir() > 0)
                {
                    dir = 1;
                }

                if (dir != 0)
                {
                    float oldHeight = r.height;
                    // The arrow sits beside the text on the side of dir, and its width takes dir's
                    // sign, so for -1 the rect extends left of x.
                    r.x = Screen.width / 2 + texWidth * 0.6f * dir;
                    r.height = r.height * 0.5f;
                    r.width = GUIUtils.CalcW(r.height, texArrow) * dir;
                    r.y += (oldHeight - r.height) / 2;
                    GUI.DrawTexture(r, texArrow);
                }

            }
        }
    }

    public void FinishGame()
    {
		if(gameFinished)
			return;
		
		gameFinished = true;
	
        car.FinishRace(); // Should done first to avoid flipping out after finishing a follow-the-line section.

        // publicPoints already includes the running drift, and that drift is shown as banked just
        // below; its clipping and speed points are banked here.
        driftSkillPoints = (int)publicPoints;
        clippingFrontPoints += tempClipFront;
        clippingRearPoints += tempClipRear;
        speedTrapPoints += (int)tempSpeed;
        EndShowingScore(tempTotalPoints, Color.green);

        stylePoints = carCustomization.CalculateStylePoints();
        // RaceResults.crowdPoints is added as it stands; this class never sets it.
        totalPoints = driftSkillPoints + speedTrapPoints + (int)clippingFrontPoints + (int)clippingRearPoints + smokePoints + stylePoints + RaceResults.crowdPoints;

        // Input results.
        RaceResults results = new RaceResults();
        RaceResults.driftPoints = driftSkillPoints;
        RaceResults.speedTrapPoints = speedTrapPoints;
        RaceResults.clipFrontPoints = (int)clippingFrontPoints;
        RaceResults.clipRearPoints = (int)clippingRearPoints;
        RaceResults.stylePoints = smokePoints + stylePoints;
        RaceResults.penaltyPoints = penaltyPoints;
        RaceResults.totalPoints = totalPoints;
        // Cash is a share of the total: 10000 points at 0.7 give 7000.
        RaceResults.cashEarned = (int)(totalPoints * creditsEarnedFactor);

        MenuController.raceResults = results;
        MenuController.showResultsOnStart = true;

        inGameUIController.LoadMenuLevel(true);

        Analytics.RaceScore(totalPoints.ToString(), RaceResults.playMode.ToString(), RaceResults.track.ToString());
    }

    /// <summary>
    /// Puts the followed line's FollowingDirection point into camera space. Returns -1 when it is
    /// behind and left, 1 when behind and more than one unit right, and 0 otherwise.
    /// </summary>
    int GetFollowLineDir()
    {
        Vector3 followLinePoint = Camera.main.transform.InverseTransformPoint(followLine.FollowingDirection);
        if (followLinePoint.x < 0 && followLinePoint.z < 0)
        {
            return -1;
        }
        if (followLinePoint.x > 1 && followLinePoint.z < 0)
        {
            return 1;
        }
        return 0;
    }

    void CalcSpeedCoeff()
    {
        speedCoeff = car.rigidbody.velocity.magnitude / car.maxSpeed;
    }

    /// <summary>
    /// The smaller distCounter's nearest distance, the higher the bonus: above 6 gives 1, above 4
    /// gives 2, above 1.5 gives 3, otherwise 4. A distance of 3.0 gives 3.
    /// </summary>
    void CalcClippingMultiplier()
    {
        if (distCounter.nearestDistance > kMaxClippingDistance)
        {
            clippingCoeff = 1;
        }
        else if (distCounter.nearestDistance > 4f)
        {
            clippingCoeff = 2;
        }
        else if (distCounter.nearestDistance > 1.5f)
        {
            clippingCoeff = 3;
        }
        else
        {
            clippingCoeff = 4;
        }
    }

    /// <summary>
    /// Tracks one drift as a start time plus an optional gap, and only while following the line.
    /// When drifting stops, driftEndTime is marked. Resuming within driftGapTime moves
    /// driftStartTime forward by the gap, so paused time does not count; otherwise the drift resets
    /// to coefficient 1. Example: drift from 10 s to 15 s, pause until 15.3 s, resume; the start
    /// becomes 10.3 s.
    /// </summary>
    void CalcDriftLengthCoeff()
    {
        if (!followLine.IsFollowing)
        {
            return;
        }

        // Set start point
        if (driftStartTime < 0.001f && car.isDrifting)
        {
            driftStartTime = Time.time;
        }

        // Mark end of drift
        if (driftStartTime > 0 && !car.isDrifting && !afterDrift)
        {
            afterDrift = true;
            driftEndTime = Time.time;
        }

        // Prolongation
        if (afterDrift && car.isDrifting && driftEndTime > 0)
        {
            driftStartTime += Time.time - driftEndTime;
            afterDrift = false;
        }
		
        // Reset after delay
        if (afterDrift && Time.time > driftEndTime + driftGapTime)
        {
            driftStartTime = 0;
            afterDrift = false;
            driftEndTime = 0;

            driftLengthCoeff = 1;
        }

        // Drift long and be cool
        if (car.isDrifting && Time.time - driftStartTime > driftLengthCoeff * multInceaseTime && driftLengthCoeff < kMaxDriftLengthCoefficient)
        {
            carAudio.PlayOneShot(carAudio.multiplierSound);
            driftLengthCoeff++;
        }

    }

    /// <summary>
    /// True while a drift has running points that are not banked yet.
    /// </summary>
    public bool IsCalculatingPoints()
    {
        return tempTotalPoints > 0;
    }

    /// <summary>
    /// Runs after CalcDriftLengthCoeff in Update, so afterDrift already reflects this frame.
    /// </summary>
    void UpdateShowScore()
    {
        UpdateScoreFactorText();
        if (followLine.IsFinished)
        {
            return;
        }

        if (!followLine.IsFollowing)
        {
            // Off the line the running drift is banked every frame; after the reset repeated
            // banking adds zero.
            EndShowingScore();
            AddPointsPermanently();
            ResetTempPoints();
            
            if (tempScore == null)
            {
                ShowFollowTheLine(true);
            }

            return;
        }
        ShowFollowTheLine(false);

        // Show score text
        if (!showScore && car.isDrifting && tempScore == null)
        {
            ShowScore();
        }
        else if (showScore && !car.isDrifting && !afterDrift && tempScore != null)
        {
            EndShowingScore(tempTotalPoints, Color.green);
            AddPointsPermanently();
            ResetTempPoints();
        }

        // Calc points
        if (car.isDrifting && followLine.HasMovedForward)
        {
            // Per frame: globalCoeff × |driftInitAngle| × driftLengthCoeff × speed × deltaTime ×
            // speedCoeff / 10. Example: 0.8 × 30 × 2 × 20 × 0.02 × 0.5 / 10 = 0.96, which becomes
            // 2.88 at clipping 3.
            float additionalPoints = globalCoeff * (Mathf.Abs(car.driftInitAngle) * driftLengthCoeff *
                                                car.rigidbody.velocity.magnitude * Time.deltaTime) * speedCoeff / 10f;
            tempPoints += additionalPoints * clippingCoeff;
            tempSpeed += car.rigidbody.velocity.magnitude * Time.deltaTime * globalCoeff * speedCoeff;
            // Clipping categories get the amount before the clipping multiplier, split by which
            // corner distCounter reports active.
            if (clippingCoeff > 1)
            {
                if (distCounter.ActiveCornerFront())
                {
                    tempClipFront += additionalPoints;
                }
                else
                {
                    tempClipRear += additionalPoints;
                }
            }

            var mr = tempScore == null ? null : tempScore.GetComponent<MeshRenderer>();
            // With no popup, or a popup turned red by a lost drift, tempTotalPoints does not
            // follow tempPoints.
            if (mr != null && mr.material.GetColor("_Color") != Color.red)
            {
                tempTotalPoints = (int)tempPoints;

                // Play sound on every 1000 points.
                if (tempTotalPoints / 1000 == thousands + 1)
                {
                    carAudio.PlayOneShot(carAudio.scoreSound);
                    thousands++;
                }
            }
        }

        // Update temp score
        if (showScore && tempScore != null)
        {
            TextMesh scoreText = tempScore.GetComponent<TextMesh>();
            scoreText.text = tempTotalPoints.ToString();
            if (scoreFactorText != null)
            {
                Vector3 pos = scoreFactorText.transform.localPosition;
                float OnePointLength =  0.52f;
                // Moves the multiplier text right by about 0.27 per digit plus 0.364; 4 digits put
                // it at x ≈ 1.45.
                pos.x = scoreText.text.Length * OnePointLength*0.52f + 0.364f;
                scoreFactorText.transform.localPosition = pos;
            }
        }
    }
    
    /// <summary>
    /// Shows "xN" only while the multiplier is above 1 and points are running; otherwise the text
    /// is destroyed.
    /// </summary>
    void UpdateScoreFactorText()
    {
        if (driftLengthCoeff_ > 1 && IsCalculatingPoints())
        {
            if (scoreFactorText == null)
            {
                scoreFactorText = InstantiateScoreTextPrefab(scoreFactorTextPrefab);
            }
            scoreFactorText.GetComponent<TextMesh>().text = "x" + driftLengthCoeff_;
            // Fully opaque in a minigame, faint outside it.
            scoreFactorText.renderer.material.color = new Color(1f, 1f, 1f, followLine.IsInMinigame ? 1 : 0.15f);
        }
        else if (scoreFactorText != null)
        {
            Destroy(scoreFactorText);
        }

    }

    void AddPointsPermanently()
    {
        totalPoints += tempTotalPoints;
        driftSkillPoints += tempTotalPoints;
        clippingFrontPoints += tempClipFront;
        clippingRearPoints += tempClipRear;
        speedTrapPoints += (int)tempSpeed;
    }

    void ResetTempPoints()
    {
        tempTotalPoints = 0;
        tempPoints = 0;
        tempClipFront = 0;
        tempClipRear = 0;
        tempSpeed = 0;
        thousands = 0;
	
		ResetDriftCounters();
    }

    void ResetDriftCounters()
    {
        driftStartTime = 0;
        driftEndTime = 0;
        afterDrift = false;
        driftLengthCoeff = 1;      
    }

    /// <summary>
    /// The penalty is capped at the running drift. A larger hit wipes the drift, shows it as a red
    /// negative and starts the immunity; an equal or smaller hit subtracts and restarts the
    /// multiplier. Example: with 300 running, a hit of 100 leaves 200 and a penalty of 100, while a
    /// hit of 500 books 300 and wipes the drift.
    /// </summary>
    public void AddCollisionPenaltyPoints(int points, Vector3 position)
    {
        // For one second after a collision wiped the drift (zeroedTime), collisions cost nothing.
        if (Time.time > zeroedTime + 1)
        {
            bool results = points > tempTotalPoints;
            points = Mathf.Min(points, tempTotalPoints);
            penaltyPoints += points;
            if (results)
            {
                zeroedTime = Time.time;
                EndShowingScore(-tempTotalPoints, Color.red);
                ResetTempPoints();
            }
            else if (points > 0)
            {
                tempTotalPoints -= points;
                tempPoints -= points;
                ResetDriftCounters();
                if (showScore)
                {
                    DisplayCollisionPenalty(-points, position);
                }
            }
        }
    }

    void DisplayCollisionPenalty(int points, Vector3 position)
    {
        GameObject scorePopup = InstantiateScoreTextPrefab(scoreTextPrefab);
        // Detached so the penalty text stays where the collision happened instead of moving with
        // the car.
        scorePopup.transform.parent = null;
        scorePopup.transform.localPosition = position;

        var text = scorePopup.GetComponent<TextMesh>();
        text.text = points.ToString();
        scorePopup.renderer.material.color = Color.red;

        var anim = scorePopup.GetComponent<ScoreTextAnimation>();
        anim.Run();
    }

    void ShowFollowTheLine(bool show)
    {
        if (showLineText != show)
        {
            lineTextStartTime = Time.time;
            blinkState = true;
        }
        showLineText = show;
    }

    /// <summary>
    /// Spawns the prefab as a child of the car, rotated like it and placed at the prefab's local
    /// position taken in car space.
    /// </summary>
    GameObject InstantiateScoreTextPrefab(GameObject prefab)
    {
        GameObject go = Instantiate(prefab, Vector3.zero, car.transform.rotation) as GameObject;
        go.transform.parent = car.transform;
        go.transform.position += car.transform.TransformPoint(prefab.transform.localPosition);
        return go;
    }

    void ShowScore()
    {
        tempScore = InstantiateScoreTextPrefab(scoreTextPrefab);
        showScore = true;
    }

    void EndShowingScore()
    {
        EndShowingScore(tempTotalPoints, Color.green);
    }

    void EndShowingScore(int score, Color c)
    {
        EndShowingScore(score.ToString(), c);
    }

    /// <summary>
    /// A popup ends only once: without one, or while its animation runs, nothing happens. Green
    /// also sets off crowd cheers.
    /// </summary>
    void EndShowingScore(string message, Color c)
    {
        if (tempScore == null)
        {
            return;
        }

        if (tempScore.GetComponent<ScoreTextAnimation>().animationRunning)
        {
            return;
        }

        if (c == Color.green)
        {
            PlayCheersOnce();
        }

        MeshRenderer mr = tempScore.GetComponent<MeshRenderer>();
        if (mr != null)
        {
            mr.material.SetColor("_Color", c);
        }
        TextMesh scoreText = tempScore.GetComponent<TextMesh>();
        scoreText.text = message;
        tempScore.GetComponent<ScoreTextAnimation>().Run();
        showScore = false;
    }

    void PlayCheersOnce()
    {
        foreach (var item in crowdAudios)
        {
            item.PlayCheersOnce();
        }
    }

    void SetCrowdVolume()
    {
        foreach (var item in crowdAudios)
        {
            item.SetScoreFactor(driftLengthCoeff_);
        }
    }
}
