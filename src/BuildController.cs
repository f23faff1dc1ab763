/*
 * A building the player invests money in, cycling from READY_TO_INVESTING to INVESTING_IN_PROCESS
 * to INVESTING_COMPLETE and back. InvestingMoney pays the cost and starts the countdown in
 * RemainTime. BuildsManager's once-a-second tick counts it down and calls OnTimeForRevenue, which
 * rolls the payout. AcceptRevenue then credits the payout and re-arms the build. Initialize must
 * run first, because it caches the icon objects SetState toggles and the Start* baselines that
 * BuildsManager scales from.
 */
using UnityEngine;

public class BuildController : MonoBehaviour
{
    public enum State_t
    {
        UNKNOWN,
        READY_TO_INVESTING,
        INVESTING_IN_PROCESS,
        INVESTING_COMPLETE
    };

    public State_t State;

    [SerializeField] public int InvestingRevenueMin = 10;
    [SerializeField] public int InvestingRevenueMax = 100;
    /// <summary>
    /// A percent compared with a roll in 0..99, so 0 never pays and 100 or more always pays.
    /// </summary>
    [SerializeField] public int InvestingProbability = 50;
    [SerializeField] public int AdProbability = 100;

    /// <summary>
    /// Snapshots of the inspector values, taken in Initialize; BuildsManager rescales from these,
    /// so switching persons repeatedly never compounds the modifiers.
    /// </summary>
    public int StartDurationInSeconds { get; private set; }
    public int StartInvestingRevenueMin { get; private set; }
    public int StartInvestingRevenueMax { get; private set; }
    public int StartInvestingProbability { get; private set; }

    public string Name;

    private Animation Animation;

    public int Id;
    public int DurationInSeconds;
    public int InvestingCost;
    public int InvestingRevenue;
    /// <summary>
    /// Decremented once per second by BuildsManager, and revenue fires when it drops below zero; a
    /// duration of 3 gives 2, 1, 0, -1, so revenue comes on the fourth tick.
    /// </summary>
    public int RemainTime;

    private GameObject ArrowIcon;
    private GameObject ClockIcon;
    private GameObject ExpointIcon;

    public Sprite BuildImage;

    public void Initialize()
    {
        // The Icons/Arrow, Clock and Expoint children must exist, and they must be cached before
        // SetState runs.
        Animation = GetComponent<Animation>();

        Transform icons = transform.Find("Icons");
        ArrowIcon = icons.Find("Arrow").gameObject;
        ClockIcon = icons.Find("Clock").gameObject;
        ExpointIcon = icons.Find("Expoint").gameObject;

        StartDurationInSeconds = DurationInSeconds;
        StartInvestingRevenueMin = InvestingRevenueMin;
        StartInvestingRevenueMax = InvestingRevenueMax;
        StartInvestingProbability = InvestingProbability;

        // State starts as UNKNOWN unless set in the inspector, so this change passes SetState's
        // check and shows the arrow; if it is already READY_TO_INVESTING, the icons keep their
        // scene state.
        SetState(State_t.READY_TO_INVESTING);
    }

    public void InvestingMoney()
    {
        // Does nothing if the build is busy or the player cannot afford the cost.
        if (State == State_t.READY_TO_INVESTING && SingletonPersistent<GameManager>.Instance.Money >= InvestingCost)
        {
            // Copies the current, possibly person-scaled, duration, so later option changes do not
            // affect a running investment.
            RemainTime = DurationInSeconds;
            SingletonPersistent<GameManager>.Instance.Money -= InvestingCost;
            Debug.Log("InvestingMoney");
            SetState(State_t.INVESTING_IN_PROCESS);
            Singleton<GuiManager>.Instance.UpdateGUI(this);
            SingletonPersistent<SoundsManager>.Instance.PlayPay();
        }
    }

    public void OnTimeForRevenue()
    {
        if (State == State_t.INVESTING_IN_PROCESS)
        {
            Debug.Log("OnTimeForRevenue");
            Animation.Play("BuildBlob");
            SetState(State_t.INVESTING_COMPLETE);
            // Zero marks a failed investment, and it stays zero unless the roll below succeeds.
            InvestingRevenue = 0;

            var random = Random.Range(0, 100);
            Debug.Log("random: " + random);

            if (random < InvestingProbability)
                InvestingRevenue = Random.Range(InvestingRevenueMin, InvestingRevenueMax + 1);

            Debug.Log("InvestingRevenue: " + InvestingRevenue);
            Singleton<GuiManager>.Instance.UpdateGUI(this);

            // Victory or defeat plays only when the market is open on this build's card; otherwise
            // the generic build sound plays.
            if (Singleton<BuildsMarket>.Instance.IsShowen && Singleton<BuildsMarket>.Instance.Index == Id)
            {
                if (InvestingRevenue > 0)
                    SingletonPersistent<SoundsManager>.Instance.PlayVictory();
                else
                    SingletonPersistent<SoundsManager>.Instance.PlayDefeat();
            }
            else
                SingletonPersistent<SoundsManager>.Instance.PlayBuild();
        }
    }

    public void AcceptRevenue()
    {
        if (State == State_t.INVESTING_COMPLETE)
        {
            // Credits the amount even when it is zero.
            SingletonPersistent<GameManager>.Instance.AddMoney(InvestingRevenue);
            SetState(State_t.READY_TO_INVESTING);
            // Null makes the GUI refresh every card.
            Singleton<GuiManager>.Instance.UpdateGUI(null);
            if (InvestingRevenue > 0)
                SingletonPersistent<SoundsManager>.Instance.PlayCoin();
            else
            {
                SingletonPersistent<SoundsManager>.Instance.PlayClick();

                var persons = SingletonPersistent<PersonsManager>.Instance.Persons;
                // Only the last entry of Persons is checked; if it is not yet available, the
                // message appears one second later.
                if (!persons[persons.Length - 1].Avaible)
                    Invoke("ShowWeCanDoIt", 1);
            }
        }
    }

    public void SetState(State_t state)
    {
        // Repeating the current state does nothing, not even an icon refresh.
        if (state != State)
        {
            State = state;

            ArrowIcon.SetActive(false);
            ClockIcon.SetActive(false);
            ExpointIcon.SetActive(false);

            // Exactly one icon stays visible; any state other than the two named here, UNKNOWN
            // included, shows the exclamation icon.
            if (State == State_t.READY_TO_INVESTING)
                ArrowIcon.SetActive(true);
            else if (State == State_t.INVESTING_IN_PROCESS)
                ClockIcon.SetActive(true);
            else
                ExpointIcon.SetActive(true);
        }
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        Debug.Log("Select build: " + Id);

        // The roll is 0..99, so the default AdProbability of 100 shows an interstitial on every
        // click, and 0 never does.
        if (Random.Range(0, 100) < AdProbability)
            SingletonPersistent<AdmobManager>.Instance.ShowInterstitial();

        Singleton<GuiManager>.Instance.ShowBuildsMarket(true, Id);
        SingletonPersistent<SoundsManager>.Instance.PlayClick();
    }

    void ShowWeCanDoIt()
    {
        Singleton<GuiManager>.Instance.ShowWeCanDoIt();
    }
}
