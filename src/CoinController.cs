/*
 * A collectible coin shown above a tiny build. Awake records the local transform so that ShowCoin
 * can undo whatever its animations changed. ShowCoin then plays ItemIn followed by the queued Item
 * clip. HideCoin plays ItemOut and deactivates the coin when that clip ends. Clicking the coin
 * reports to the owning build.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
    private TinyBuildController OwnerBuild;
    private Animation CoinAnimanion;

    public Vector3 StartPosition;
    public Quaternion StartRotation;
    public Vector3 StartScale;

    private void Awake()
    {
        Debug.Log("Coin Awake");
        // Requires the coin to sit two levels below the TinyBuildController.
        OwnerBuild = transform.parent.parent.GetComponent<TinyBuildController>();

        CoinAnimanion = GetComponent<Animation>();

        StartPosition = transform.localPosition;
        StartRotation = transform.localRotation;
        StartScale = transform.localScale;
    }

    void OnClick()
    {
        Debug.Log("Click Coin");
        OwnerBuild.MoneyTaken();
        SingletonPersistent<SoundsManager>.Instance.PlayCoin();
    }

    public void ShowCoin()
    {
        transform.localPosition = StartPosition;
        transform.localRotation = StartRotation;
        transform.localScale = StartScale;

        // Cancels a pending Hide, so re-showing during ItemOut is not undone when that clip ends.
        CancelInvoke("Hide");
        gameObject.SetActive(true);
        CoinAnimanion.Play("ItemIn");
        CoinAnimanion.PlayQueued("Item");
    }

    public void HideCoin()
    {
        CoinAnimanion.Play("ItemOut");
        Invoke("Hide", CoinAnimanion.GetClip("ItemOut").length);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
