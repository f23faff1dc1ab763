/*
 * A scenery object that appears once the player's money reaches MoneyThreshold, with an optional
 * Construction placeholder shown in its place until then. Reset, called from Initialize, jumps
 * straight to the final look for the current money, without animation. UpdateState is the live
 * path: it schedules Construct one second later. Construct plays BuildingClip with the collider
 * off, and Update marks the object CONSTRUCTED and re-enables the collider when the clip ends.
 */
using UnityEngine;

public class BuildingController : MonoBehaviour
{
    public enum State_t
    {
        UNKNOWEN,
        NOT_CONSTRUCTED,
        CONSTRUCTING,
        CONSTRUCTED
    };

    private static BuildingController LastConstructedRoad;

    public State_t State;
    public int id;

    private Animation Animation;
    private Collider Collider;

    public string BuildingClip;
    public GameObject Construction;
    public int MoneyThreshold = 100;

    public void Initialize()
    {
        Animation = GetComponent<Animation>();
        Collider = GetComponent<Collider>();

        Reset();
    }

    public void Reset()
    {
        // No animation or sound here, only the state that matches the current money.
        SetConstructed(SingletonPersistent<GameManager>.Instance.Money >= MoneyThreshold);
    }

    public void SetConstructed(bool state)
    {
        if (state)
        {
            State = State_t.CONSTRUCTED;

            if (Construction != null)
                Construction.SetActive(false);

            gameObject.SetActive(true);
        }
        else
        {
            State = State_t.NOT_CONSTRUCTED;
            // Deactivating the object also stops its own Update.
            gameObject.SetActive(false);

            if (Construction != null)
                Construction.SetActive(true);
        }
    }

    public bool IsConstructed()
    {
        // Relies on enum order, so a building still in its CONSTRUCTING clip already counts as
        // built.
        return State > State_t.NOT_CONSTRUCTED;
    }

    void Construct()
    {
        State = State_t.CONSTRUCTED;

        if (Construction != null)
            Construction.SetActive(false);

        gameObject.SetActive(true);

        // Without an Animation the state stays CONSTRUCTED at once; with one, the collider is off
        // and the state is CONSTRUCTING until Update sees the clip stop.
        if (Animation != null)
        {
            if (Collider != null)
                Collider.enabled = false;

            Animation.Play(BuildingClip);
            State = State_t.CONSTRUCTING;
        }

        SingletonPersistent<SoundsManager>.Instance.PlayBuildConstruction();
    }

    public void UpdateState()
    {
        // Calling this again before the delayed Construct runs schedules another call, because
        // State is still NOT_CONSTRUCTED.
        if (State == State_t.NOT_CONSTRUCTED && SingletonPersistent<GameManager>.Instance.Money >= MoneyThreshold)
        {
            Invoke("Construct", 1f);
        }
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (State == State_t.CONSTRUCTING)
        {
            // Animation is non-null here, since CONSTRUCTING is only set inside Construct's
            // Animation branch.
            if (!Animation.isPlaying)
            {
                State = State_t.CONSTRUCTED;
                if (Collider != null)
                    Collider.enabled = true;
            }
        }
    }
}
