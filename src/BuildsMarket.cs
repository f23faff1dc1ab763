/*
 * A swipeable carousel with one card per build, plus a pagination marker. Initialize clones the
 * template card one canvas reference width apart and records each marker position and each card's
 * target X; it reads BuildsCount, so BuildsManager must be initialized first. Update follows the
 * first touch, or the mouse, through Press and Release. While a drag is active the cards track the
 * pointer. On release the index moves one card if the drag passed 10% of the width, and
 * FixedUpdate eases the cards to that card. BuildController reads Index and IsShowen to choose its
 * sounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildsMarket : Singleton<BuildsMarket>
{
    public BuildCard[] Builds;

    private Transform Cards;

    public float CurrentPosX;
    public float PressedPosX;
    public float DragX;

    public bool Dragging;

    public float DefaultPosX;
    public float StartPosX;

    public float[] TargetPosX;
    public float MoveFactor = 0.1f;

    public Vector3[] MarkerPositions;
    private Transform Marker;

    private float ReferenceResolutionX;
    private float CurrentResolutionX;

    public int Index;

    public bool IsShowen { get { return gameObject.activeSelf; } }

    public void Show(bool state)
    {
        gameObject.SetActive(state);
    }

    public override void Initialize()
    {
        Debug.Log("Initialize BuildsMarket");

        Cards = transform.Find("Cards");
        // The canvas reference width serves as the page step between cards.
        ReferenceResolutionX = transform.root.GetComponent<CanvasScaler>().referenceResolution.x;

        //////////////////////////////create cards///////////////////////////////
        Builds = new BuildCard[Singleton<BuildsManager>.Instance.BuildsCount];
        Debug.Log("Builds: " + Singleton<BuildsManager>.Instance.BuildsCount);

        Builds[0] = Cards.Find("BuildCard").GetComponent<BuildCard>();
        for (int i = 1; i < Builds.Length; ++i)
        {
            // Card i sits i widths right of the template; with a width of 1080, card 2 is at
            // +2160.
            Builds[i] = Instantiate(Builds[0], Cards);
            var newPos = Builds[0].transform.localPosition;
            newPos.x = Builds[0].transform.localPosition.x + ReferenceResolutionX * (i);
            Builds[i].transform.localPosition = newPos;
        }

        for (int i = 0; i < Builds.Length; ++i)
        {
            // BuildID equals the array index, which matches BuildController.Id, because
            // BuildsManager stores builds by Id.
            Builds[i].BuildID = i;
            Builds[i].Initialize();
        }

        ///////////////////////// Create markers ///////////////////////////////////////////
        Marker = transform.Find("PaginationCircleSelect");
        Transform markers = transform.Find("Paginations");
        // MarkerPositions[Index] needs at least as many pagination children as there are builds.
        MarkerPositions = new Vector3[markers.childCount];

        int j = 0;
        foreach (Transform trCircle in markers)
        {
            // Enumerating a Transform yields its children in hierarchy order.
            MarkerPositions[j++] = trCircle.localPosition;
        }

        ReferenceResolutionX = transform.root.GetComponent<CanvasScaler>().referenceResolution.x;
        // Screen width is read once and used to convert pixel drags to canvas units.
        CurrentResolutionX = Screen.width;
        DefaultPosX = Cards.localPosition.x;
        TargetPosX = new float[Singleton<BuildsManager>.Instance
                                            .BuildsCount];

        for (int i = 0; i < TargetPosX.Length; ++i)
        {
            // Shifting the container left by i widths brings card i to where card 0 started.
            TargetPosX[i] = DefaultPosX - i * ReferenceResolutionX;
        }
    }

    public void SelectCard(int index)
    {
        Dragging = false;
        Index = index;
        // Snaps immediately; the FixedUpdate easing has nothing left to do.
        Cards.localPosition = new Vector3(
            TargetPosX[index],
            Cards.localPosition.y,
            Cards.localPosition.z
        );
        Marker.localPosition = MarkerPositions[Index];

        UpdateGUI();
    }

    void OnEnable()
    {
        Dragging = false;
        var builds = Singleton<BuildsManager>.Instance.Builds;
        // Opening the market on a finished build replays its victory or defeat sound.
        if (builds[Index].State == BuildController.State_t.INVESTING_COMPLETE)
        {
            if (builds[Index].InvestingRevenue > 0)
                SingletonPersistent<SoundsManager>.Instance.PlayVictory();
            else
                SingletonPersistent<SoundsManager>.Instance.PlayDefeat();
        }
    }

    void Update()
    {
        // Converts pixels to canvas units: a 200 px drag on a 540 px wide screen with a reference
        // width of 1080 moves the cards 400 units.
        DragX = Dragging ? (CurrentPosX - PressedPosX) * ReferenceResolutionX / CurrentResolutionX : 0f;

        if (Dragging)
        {
            Vector3 newPos = Cards.localPosition;
            newPos.x = StartPosX + DragX;
            Cards.localPosition = newPos;
        }

        // Touch input takes precedence, and only the first touch is used.
        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            CurrentPosX = touch.position.x;

            if (touch.phase == TouchPhase.Began)
                Press(touch.position);
            else if (touch.phase == TouchPhase.Ended)
                Release(touch.position);
        }
        else
        {
            CurrentPosX = Input.mousePosition.x;

            if (Input.GetMouseButtonDown(0))
                Press(Input.mousePosition);
            else if (Input.GetMouseButtonUp(0))
                Release(Input.mousePosition);
        }
    }

    void FixedUpdate()
    {
        if (!Dragging)
        {
            Vector3 newPos = Cards.localPosition;
            // Closes a fixed fraction of the gap each physics step; with 0.1, a gap of 1000
            // shrinks to 900, then 810.
            newPos.x += (TargetPosX[Index] - newPos.x) * MoveFactor;
            Cards.localPosition = newPos;
        }
    }

    void Press(Vector2 screenPos)
    {
        PressedPosX = screenPos.x;
        StartPosX = Cards.localPosition.x;
        Dragging = true;
    }

    void Release(Vector3 screenPos)
    {
        Dragging = false;
        int prevIndex = Index;
        // Dragging right beyond 10% of the width, for example 108 units at 1080, goes back one
        // card; dragging left goes forward one. Both are clamped at the ends.
        if (DragX > ReferenceResolutionX * 0.1f)
        {
            Index = Mathf.Max(Index - 1, 0);
        }
        else if (DragX < -ReferenceResolutionX * 0.1f)
        {
            Index = Mathf.Min(Index + 1, TargetPosX.Length - 1);
        }

        // The marker jumps now, while the cards catch up in FixedUpdate.
        Marker.localPosition = MarkerPositions[Index];

        if (Index != prevIndex)
            SingletonPersistent<SoundsManager>.Instance.PlayFlip();
    }

    /// <summary>
    /// Null refreshes every card; otherwise only the card at the build's Id is refreshed.
    /// </summary>
    public void UpdateGUI(BuildController build = null)
    {
        if (build != null)
        {
            Builds[build.Id].UpdateGUI();
        }
        else
        {
            for (int i = 0; i < Builds.Length; ++i)
            {
                Builds[i].UpdateGUI();
            }
        }
    }
}
