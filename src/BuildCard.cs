/*
 * Dialog card for the build chosen by BuildID. It shows an invest-request panel, an in-progress
 * panel, or a victory or defeat panel, depending on that BuildController's state. UpdateGUI caches
 * each value it shows and rewrites a text only when the value changes. A per-panel first-update
 * flag forces a full write the first time each panel appears. Initialize must run before UpdateGUI
 * or Update, because it finds every widget by child name. The card also acts as a rewarded-video
 * listener: a finished video sets the build's remaining time to zero, and Update keeps the
 * watch-video button in step with AdmobManager's ready flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class BuildCard : MonoBehaviour, IRewardedVideoListner
{
    public int BuildID;

    GameObject InvestRequest;
    Button PayButton;
    Text PayButtonText;
    Text RequestMoneyText;
    Text RequestTimeText;
    Text RequestChanceText;
    Image RequestImage;
    Text RequestBuildNameText;

    GameObject InvestProgress;
    Text ProgressTimerText;
    Text ProgressMoneyText;
    Text ProgressTimeText;
    Text ProgressChanceText;
    RectTransform ProgressBar;
    Text ProgressBuildNameText;
    Button WatchVideoButton;

    GameObject Victory;
    Text VictoryMoneyText;
    Transform VictoryPersons;

    Transform DefeatPersons;
    GameObject Defeat;

    /// <summary>
    /// The cached ints below start at 0, and a real value of 0 would look unchanged. These flags
    /// make the first showing of each panel write every text anyway.
    /// </summary>
    bool RequestFirstUpdate = true;
    bool ProgressFirstUpdate = true;
    bool VictoryFirstUpdate = true;
    bool DefeatFirstUpdate = true;

    /// <summary>
    /// Last cost written to the pay button. The value -1 never matches a real cost, so it forces a
    /// rewrite.
    /// </summary>
    int InvestingCost;
    int RequestRevenueMin;
    int RequestRevenueMax;
    int ProgressRevenueMin;
    int ProgressRevenueMax;
    int RequestDuration;
    int ProgressDuration;
    int RequestProbability;
    int ProgressProbability;
    Sprite BuildImage;
    int RequestRemainSeconds;
    int ProgressRemainSeconds;
    int InvestingRevenue;
    string RequestBuildName;
    string ProgressBuildName;
    int VictoryCurrentPerson;
    int DefeatCurrentPerson;

    /// <summary>
    /// Last seen activeSelf of the build's GameObject; it decides between the "Need" text and the
    /// "Pay:" text.
    /// </summary>
    bool BuildActive;
    /// <summary>
    /// Last ready state read from AdmobManager. It starts false, matching the button that
    /// Initialize disables.
    /// </summary>
    bool RewardVideoLoaded;



    // Use this for initialization
    public void Initialize()
    {
        // Every lookup assumes this exact child hierarchy. Transform.Find returns null for a
        // missing name, and the next member access then throws.
        Transform investRequest = transform.Find("InvestRequest");
        InvestRequest = investRequest.gameObject;
        Transform requestCard = investRequest.Find("Card");
        Transform payButton = requestCard.Find("PayButton");
        PayButton = payButton.GetComponent<Button>();
        PayButtonText = payButton.Find("CostText").GetComponent<Text>();
        RequestMoneyText = requestCard.Find("MoneyIcon").Find("MoneyText").GetComponent<Text>();
        RequestTimeText = requestCard.Find("TimeIcon").Find("TimeText").GetComponent<Text>();
        RequestChanceText = requestCard.Find("ChanceIcon").Find("ChanceText").GetComponent<Text>();
        RequestImage = requestCard.Find("BigCircle").GetComponent<Image>();
        RequestBuildNameText = requestCard.Find("BuildName").GetComponent<Text>();


        Transform investProgress = transform.Find("InvestProgress");
        InvestProgress = investProgress.gameObject;
        Transform progressCard = investProgress.Find("Card");
        ProgressTimerText = progressCard.Find("TimerText").GetComponent<Text>();
        ProgressBar = (RectTransform)progressCard.Find("Progressbar1").Find("Progressbar2");
        WatchVideoButton = progressCard.Find("WatchVideoButton").GetComponent<Button>();
        // The button stays disabled until Update first sees a loaded rewarded video.
        WatchVideoButton.interactable = false;
        // These three texts are found under investProgress itself, not under its Card.
        ProgressMoneyText = investProgress.Find("MoneyIcon").Find("MoneyText").GetComponent<Text>();
        ProgressTimeText = investProgress.Find("TimeIcon").Find("TimeText").GetComponent<Text>();
        ProgressChanceText = investProgress.Find("ChanceIcon").Find("ChanceText").GetComponent<Text>();
        ProgressBuildNameText = progressCard.Find("BuildName").GetComponent<Text>();

        Transform victory = transform.Find("Victory");
        Victory = victory.gameObject;
        Transform victoryCard = victory.Find("Card");
        VictoryMoneyText = victoryCard.Find("TextMoney").GetComponent<Text>();
        VictoryPersons = victoryCard.Find("Persons");

        Transform defeat = transform.Find("Defeat");
        Defeat = defeat.gameObject;
        DefeatPersons = defeat.Find("Card").Find("Persons");
    }

    public void UpdateGUI()
    {
        // BuildID must be a valid index into BuildsManager.Builds.
        BuildController buildController = BuildsManager.Instance.Builds[BuildID];

        // States other than the three handled here change no panel, so whatever was shown last
        // stays visible.
        if (buildController.State == BuildController.State_t.READY_TO_INVESTING)
        {
            InvestProgress.SetActive(false);
            Victory.SetActive(false);
            Defeat.SetActive(false);

            if (RequestFirstUpdate || buildController.Name != RequestBuildName)
            {
                RequestBuildNameText.text = buildController.Name;
                RequestBuildName = buildController.Name;
            }

            // When the build becomes active, InvestingCost is reset to -1 so the block below
            // replaces the "Need N" text with "Pay: N", even if the cost itself has not changed
            // since it was last cached.
            if (RequestFirstUpdate || buildController.gameObject.activeSelf != BuildActive)
            {
                BuildActive = buildController.gameObject.activeSelf;
                if (!BuildActive)
                {
                    PayButtonText.text = "Need " + buildController.GetComponent<BuildingController>().MoneyThreshold;
                }
                else
                {
                    InvestingCost = -1;
                }
            }

            if (BuildActive)
            {
                if (buildController.InvestingCost != InvestingCost)
                {
                    PayButtonText.text = "Pay: " + buildController.InvestingCost;
                    InvestingCost = buildController.InvestingCost;
                }
            }

            // The button is enabled only when the build is active and Money is at least the cost.
            // For example, a cost of 50 with 50 money enables it, and 49 money disables it.
            PayButton.interactable = BuildActive && !(GameManager.Instance.Money < buildController.InvestingCost);

            if (RequestFirstUpdate || buildController.InvestingRevenueMin != RequestRevenueMin || buildController.InvestingRevenueMax != RequestRevenueMax)
            {
                // For example, a minimum of 20 and a maximum of 80 show as "20-80".
                RequestMoneyText.text = string.Format("{0}-{1}", buildController.InvestingRevenueMin, buildController.InvestingRevenueMax);
                RequestRevenueMin = buildController.InvestingRevenueMin;
                RequestRevenueMax = buildController.InvestingRevenueMax;
            }
            if (RequestFirstUpdate || buildController.DurationInSeconds != RequestDuration)
            {
                RequestTimeText.text = CreateDurationString(buildController.DurationInSeconds);
                RequestDuration = buildController.DurationInSeconds;
            }
            if (RequestFirstUpdate || buildController.InvestingProbability != RequestProbability)
            {
                RequestChanceText.text = buildController.InvestingProbability + "%";
                RequestProbability = buildController.InvestingProbability;
            }
            if (RequestFirstUpdate || buildController.BuildImage != BuildImage)
            {
                RequestImage.sprite = buildController.BuildImage;
                BuildImage = buildController.BuildImage;
            }

            // The panel is activated only after its texts are up to date.
            InvestRequest.SetActive(true);

            RequestFirstUpdate = false;
        }
        else
            if (buildController.State == BuildController.State_t.INVESTING_IN_PROCESS)
            {
                InvestRequest.SetActive(false);
                Victory.SetActive(false);
                Defeat.SetActive(false);

                if (ProgressFirstUpdate || buildController.Name != ProgressBuildName)
                {
                    ProgressBuildNameText.text = buildController.Name;
                    ProgressBuildName = buildController.Name;
                }


                if (ProgressFirstUpdate || buildController.RemainTime != ProgressRemainSeconds)
                {
                    // The remaining time is split into hours, minutes and seconds. For example,
                    // 3725 gives 1, 2 and 5, shown as "01:02:05".
                    int seconds = buildController.RemainTime;
                    int remainHours = seconds / 3600;
                    seconds -= remainHours * 3600;
                    int remainMinutes = seconds / 60;
                    seconds -= remainMinutes * 60;
                    int remainSeconds = seconds;

                    ProgressTimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainHours, remainMinutes, remainSeconds);
					Debug.Log("00000000000");

					var sizeDelta = ProgressBar.sizeDelta;
					// Fraction of time elapsed, plus one second. With a duration of 60: 60 seconds
					// remaining gives 1/60, so the width is about 300 + 1280 × 0.017 ≈ 321; 0
					// remaining gives 61/60, clamped to 1, so the width is 1580. The bar width
					// therefore ranges from 300 to 1580.
					sizeDelta.x = (float)(buildController.DurationInSeconds - buildController.RemainTime+1) / buildController.DurationInSeconds;
					sizeDelta.x = 300 + 1280 * Mathf.Clamp01(sizeDelta.x);
					ProgressBar.sizeDelta =sizeDelta;

                    ProgressRemainSeconds = buildController.RemainTime;
                }

                if (ProgressFirstUpdate || buildController.InvestingRevenueMin != ProgressRevenueMin || buildController.InvestingRevenueMax != ProgressRevenueMax)
                {
                    ProgressMoneyText.text = string.Format("{0}-{1}", buildController.InvestingRevenueMin, buildController.InvestingRevenueMax);
                    ProgressRevenueMin = buildController.InvestingRevenueMin;
                    ProgressRevenueMax = buildController.InvestingRevenueMax;
                }
                if (ProgressFirstUpdate || buildController.DurationInSeconds != ProgressDuration)
                {
                    ProgressTimeText.text = CreateDurationString(buildController.DurationInSeconds);
                    ProgressDuration = buildController.DurationInSeconds;
                }
                if (ProgressFirstUpdate || buildController.InvestingProbability != ProgressProbability)
                {
                    ProgressChanceText.text = buildController.InvestingProbability + "%";
                    ProgressProbability = buildController.InvestingProbability;
                }

                InvestProgress.SetActive(true);

                ProgressFirstUpdate = false;
            }
            else
                if (buildController.State == BuildController.State_t.INVESTING_COMPLETE)
                {
                    InvestRequest.SetActive(false);
                    InvestProgress.SetActive(false);

                    // Revenue above zero shows the victory panel; zero or less shows the defeat
                    // panel.
                    if (buildController.InvestingRevenue > 0)
                    {
                        Defeat.SetActive(false);

                        if (VictoryFirstUpdate || buildController.InvestingRevenue != InvestingRevenue)
                        {
                            VictoryMoneyText.text = buildController.InvestingRevenue + " coins";
                            InvestingRevenue = buildController.InvestingRevenue;
                        }
                        if (VictoryFirstUpdate || VictoryCurrentPerson != PersonsManager.Instance.CurrentPersonIndex)
                        {
                            VictoryCurrentPerson = PersonsManager.Instance.CurrentPersonIndex;
                            // Only the child whose sibling index equals the current person index
                            // stays active; if no index matches, every child is hidden.
                            foreach (Transform p in VictoryPersons)
                            {
                                p.gameObject.SetActive(p.GetSiblingIndex() == VictoryCurrentPerson);
                            }
                        }

                        VictoryFirstUpdate = false;

                        Victory.SetActive(true);
                    }
                    else
                    {
                        Victory.SetActive(false);
                        if (DefeatFirstUpdate || DefeatCurrentPerson != PersonsManager.Instance.CurrentPersonIndex)
                        {
                            DefeatCurrentPerson = PersonsManager.Instance.CurrentPersonIndex;
                            foreach (Transform p in DefeatPersons)
                            {
                                p.gameObject.SetActive(p.GetSiblingIndex() == DefeatCurrentPerson);
                            }
                            DefeatFirstUpdate = false;
                        }
                        Defeat.SetActive(true);
                    }
                }
    }


    /// <summary>
    /// Shows hours and minutes when either is nonzero, and drops the seconds in that case. For
    /// example, 3725 gives "1h2min.", 3600 gives "1h", and 45 gives "45sec.". Zero gives "0sec.".
    /// </summary>
    private string CreateDurationString(int durationInSeconds)
    {
        int hours = durationInSeconds / 3600;
        durationInSeconds -= hours * 3600;

        int minutes = durationInSeconds / 60;
        durationInSeconds -= minutes * 60;

        int seconds = durationInSeconds;


        StringBuilder sb = new StringBuilder();
        if (hours > 0)
        {
            sb.Append(hours);
            sb.Append("h");
        }
        if (minutes > 0)
        {
            sb.Append(minutes);
            sb.Append("min.");
        }
        if (hours <= 0 && minutes <= 0)
        {
            sb.Append(seconds);
            sb.Append("sec.");
        }

        return sb.ToString();
    }

    public void OnInvestPayButtonClick()
    {
        Debug.Log("Pay Build: " + BuildID);

        // Investing runs before the dialog closes, so the build's state changes first.
        BuildsManager.Instance.Builds[BuildID].InvestingMoney();

        GuiManager.Instance.Back();
    }

    public void OnAcceptRevenueButtonClick()
    {
        BuildsManager.Instance.Builds[BuildID].AcceptRevenue();
        GuiManager.Instance.Back();
    }

    public void OnWatchAdsButtonClick()
    {
        SoundsManager.Instance.PlayClick();
        // If no video is loaded, AdmobManager ignores the call and this card is not stored as the
        // listener.
        AdmobManager.Instance.ShowRewardedVideo(this);
    }

    public void onRewardedVideoFinished()
    {
        // Only the remaining time is set here. The next UpdateGUI shows 00:00:00 and a full bar,
        // and moving to INVESTING_COMPLETE is left to BuildController.
        BuildsManager.Instance.Builds[BuildID].RemainTime = 0;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The ready flag is polled every frame, and the button is changed only when the flag
        // flips.
        bool loaded = AdmobManager.Instance.IsRewardVideoLoaded();

        if (loaded != RewardVideoLoaded)
        {
            RewardVideoLoaded = loaded;
            if (RewardVideoLoaded)
            {
                WatchVideoButton.interactable = true;
            }
            else
            {
                WatchVideoButton.interactable = false;
            }
        }
    }
}
