using UnityEngine;

public class Build : MonoBehaviour
{
    public int Id;
    public int MoneyThreshold = 100;
    public State_t State;


    private Animation Animation;

    /// <summary>
    /// Update moves BUILDING on to READY_TO_INVESTING once the build animation ends.
    /// </summary>
    public enum State_t
    {
        UNKNOWN,
        NOT_YET_BUILT,
        BUILDING,
        READY_TO_INVESTING,
        INVESTING_IN_PROCESS,
        INVESTING_COMPLETE
    }

    enum Type_t
    {
        SIMPLE,
        WORK,
        INVESTING
    }


    public virtual void Initialize()
    {
        Animation = GetComponent<Animation>();
    }


    public virtual void SetState(State_t state)
    {
        // Setting the state it already has is not ignored; setting BUILDING, new or again, shows
        // the object and (re)starts the build animation.
        if (state != State)
        {
            State = state;
            if (State == State_t.NOT_YET_BUILT)
            {
                // Hides the object, which also stops Update, so no state changes from here until
                // something else reactivates it.
                gameObject.SetActive(false);
            }
        }

        if (State == State_t.BUILDING)
        {
            gameObject.SetActive(true);
            Animation.Play("BuildBlou");
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (State == State_t.BUILDING)
        {
            if (!Animation.isPlaying)
            {
                State = State_t.READY_TO_INVESTING;
            }
        }
    }
}
