/*
 * Gathers the scene's buildings, tiny builds and builds, and stores Buildings and Builds at the
 * slot given by each one's own id. It initializes each object, then applies the current person's
 * modifiers through UpdateBuildsOptions. While enabled, it runs EverySecond, which counts down
 * running investments and triggers their revenue. Enabling or disabling the manager passes the
 * enabled flag to every controller it holds. BuildController.Initialize must run before
 * UpdateBuildsOptions, because the scaling reads the Start* baselines.
 */
using UnityEngine;

public class BuildsManager : Singleton<BuildsManager>
{
    public BuildingController[] Buildings;
    public TinyBuildController[] TinyBuilds;
    public BuildController[] Builds;

    public int BuildsCount { get { return Builds.Length; } }

    public int InvestingProbabilityByBonuses = 0;

    private int CurrentPersonIndex;

    public override void Initialize()
    {
        Debug.Log("BuildsManager Initialize");
        BuildingController[] buildings = FindObjectsOfType<BuildingController>();
        TinyBuilds = FindObjectsOfType<TinyBuildController>();
        GameObject[] builds = GameObject.FindGameObjectsWithTag("Build");

        Buildings = new BuildingController[buildings.Length];
        for (int i = 0; i < buildings.Length; ++i)
        {
            // Arrays are sized by count but indexed by id, so ids must be unique and run 0..n-1; a
            // gap leaves a null slot, and an id of n or more throws.
            Buildings[buildings[i].id] = buildings[i];
            buildings[i].Initialize();
        }

        foreach (TinyBuildController tinyBuild in TinyBuilds)
            tinyBuild.Initialize();

        Builds = new BuildController[builds.Length];
        foreach (GameObject build in builds)
        {
            // Every object tagged Build must carry a BuildController.
            var buildController = build.GetComponent<BuildController>();
            Builds[buildController.Id] = buildController;
            Builds[buildController.Id].Initialize();
        }

        // A reloaded scene brings new builds, which take the current person's options at once.
        UpdateBuildsOptions();
    }

    public void UpdateBuildsOptions()
    {
        Debug.Log("UpdateBuildsOptions");
        CurrentPersonIndex = SingletonPersistent<PersonsManager>.Instance.CurrentPersonIndex;

        for (int i = 0; i < TinyBuilds.Length; ++i)
        {
            // Person index 0 uses the base values with no modifiers; the bonus probability still
            // applies in the else branch below.
            if (CurrentPersonIndex > 0)
            {
                // Integer math multiplies before dividing so small values survive: a StartCoinCost
                // of 50 with RevenuePercent 20 gives 50*120=6000, then 60.
                TinyBuilds[i].CoinCost = TinyBuilds[i].StartCoinCost * (100 + SingletonPersistent<PersonsManager>.Instance.GetCurrentPerson().RevenuePercent);
                TinyBuilds[i].CoinCost /= 100;
            }
            else
                TinyBuilds[i].CoinCost = TinyBuilds[i].StartCoinCost;
        }

        for (int i = 0; i < Builds.Length; ++i)
        {
            if (CurrentPersonIndex > 0)
            {
                // Shortens the duration: 30 s with 25% gives 30*75=2250, then 22 after truncation;
                // 100% or more would give 0 or less, hence the clamp to 1.
                Builds[i].DurationInSeconds = Builds[i].StartDurationInSeconds * (100 - SingletonPersistent<PersonsManager>.Instance.GetCurrentPerson().InvestingDurationPercent);
                Builds[i].DurationInSeconds /= 100;
                Builds[i].DurationInSeconds = Mathf.Max(Builds[i].DurationInSeconds, 1); // clamp in range [1, ...)

                Builds[i].InvestingRevenueMin = Builds[i].StartInvestingRevenueMin * (100 + SingletonPersistent<PersonsManager>.Instance.GetCurrentPerson().RevenuePercent);
                Builds[i].InvestingRevenueMin /= 100;
                Builds[i].InvestingRevenueMax = Builds[i].StartInvestingRevenueMax * (100 + SingletonPersistent<PersonsManager>.Instance.GetCurrentPerson().RevenuePercent);
                Builds[i].InvestingRevenueMax /= 100;

                // Person probability and bonuses add percentage points rather than scaling.
                Builds[i].InvestingProbability = Builds[i].StartInvestingProbability + SingletonPersistent<PersonsManager>.Instance.GetCurrentPerson().Probability
                                                 + InvestingProbabilityByBonuses;
            }
            else
            {
                Builds[i].DurationInSeconds = Builds[i].StartDurationInSeconds;
                Builds[i].InvestingRevenueMin = Builds[i].StartInvestingRevenueMin;
                Builds[i].InvestingRevenueMax = Builds[i].StartInvestingRevenueMax;
                Builds[i].InvestingProbability = Builds[i].StartInvestingProbability + InvestingProbabilityByBonuses;
            }
            // Only the upper end is clamped; a negative result means the investment never pays.
            Builds[i].InvestingProbability = Mathf.Min(Builds[i].InvestingProbability, 100); // clamp in range (..., 100]
        }
    }

    public void UpdateBuildings()
    {
        for (int i = 0; i < Buildings.Length; ++i)
            Buildings[i].UpdateState();
    }

    void Start()
    {

    }

    void OnEnable()
    {
        // First call after one second, then every second, until CancelInvoke in OnDisable stops
        // it.
        InvokeRepeating("EverySecond", 1, 1);

        foreach (BuildingController building in Buildings)
            building.enabled = true;

        foreach (TinyBuildController tinyBuild in TinyBuilds)
            tinyBuild.enabled = true;

        foreach (BuildController build in Builds)
            build.enabled = true;
    }

    void OnDisable()
    {
        CancelInvoke();

        // Unity's null check is also true for destroyed objects, so controllers already torn down
        // are skipped.
        foreach (BuildingController building in Buildings)
            if (building != null)
                building.enabled = false;

        foreach (TinyBuildController tinyBuild in TinyBuilds)
            if (tinyBuild != null)
                tinyBuild.enabled = false;

        foreach (BuildController build in Builds)
            if (build != null)
                build.enabled = false;
    }

    void EverySecond()
    {
        for (int i = 0; i < Builds.Length; ++i)
        {
            if (Builds[i] != null && Builds[i].State == BuildController.State_t.INVESTING_IN_PROCESS)
            {
                // Pre-decrement, so revenue fires on the tick that takes RemainTime below zero.
                if (--Builds[i].RemainTime < 0)
                    Builds[i].OnTimeForRevenue();

                // The GUI refreshes on every tick of a running build, including the tick that
                // completes it.
                Singleton<GuiManager>.Instance.UpdateGUI(Builds[i]);
            }
        }
    }
}
