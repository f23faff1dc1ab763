/*
 * Bonus item that sits two levels below a TinyBuildController. Awake records its local transform,
 * and ShowBonus restores it before playing the intro clip followed by the looping clip. A click
 * reports the bonus to the owning build and plays a sound. HideBonus plays the exit clip and
 * deactivates the object when that clip ends.
 */
using UnityEngine;

public class BonusController : MonoBehaviour
{
    public int InvestingProbabilityBonus = 1;
    TinyBuildController OwnerBuild;
    Animation BonusAnimanion;

    public Vector3 StartPosition;
    public Quaternion StartRotation;
    public Vector3 StartScale;


    void Awake()
    {
        Debug.Log("Bonus Awake");
        // The object's grandparent must carry a TinyBuildController, or OnClick will throw.
        OwnerBuild = transform.parent.parent.GetComponent<TinyBuildController>();
        BonusAnimanion = GetComponent<Animation>();

        StartPosition = transform.localPosition;
        StartRotation = transform.localRotation;
        StartScale = transform.localScale;
    }


    void OnClick()
    {
        Debug.Log("Click Bonus");
        OwnerBuild.BonusTaken();
        SoundsManager.Instance.PlayBonus();
    }

    public void ShowBonus()
    {
        transform.localPosition = StartPosition;
        transform.localRotation = StartRotation;
        transform.localScale = StartScale;

        // A Hide still pending from the last HideBonus would otherwise deactivate this showing.
        CancelInvoke("Hide");
        gameObject.SetActive(true);
        BonusAnimanion.Play("ItemIn");
        BonusAnimanion.PlayQueued("Item");
    }

    public void HideBonus()
    {
        BonusAnimanion.Play("ItemOut");
        // The delay equals the length of ItemOut, so the object disappears exactly when its exit
        // animation ends.
        Invoke("Hide", BonusAnimanion.GetClip("ItemOut").length);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
