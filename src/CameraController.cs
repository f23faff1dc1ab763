/*
 * Zooms the main camera out while TouchController reports a swipe. The target size is the default
 * times OrthographicSizeIncrease, and each physics step eases the size by IncreaseFactor of the
 * gap. Disabling restores the default at once.
 */
using UnityEngine;

public class CameraController : Singleton<CameraController>
{
    private float DefaultOrthographicSize;
    private float TargetOrthographicSize;

    public float OrthographicSizeIncrease = 1.2f;
    public float IncreaseFactor = 0.1f;

    public override void Initialize()
    {
        Debug.Log("CameraController Initialize");

        DefaultOrthographicSize = Camera.main.orthographicSize;
        TargetOrthographicSize = DefaultOrthographicSize;
    }

    void OnDisable()
    {
        // Camera.main can be null while the scene unloads.
        if (Camera.main)
            Camera.main.orthographicSize = DefaultOrthographicSize;
        TargetOrthographicSize = DefaultOrthographicSize;
    }

    void Start()
    {

    }

    void Update()
    {
        if (Singleton<TouchController>.Instance.Swiping)
        {
            TargetOrthographicSize = DefaultOrthographicSize * OrthographicSizeIncrease;
        }
        else
        {
            TargetOrthographicSize = DefaultOrthographicSize;
        }
    }

    void FixedUpdate()
    {
        Camera.main.orthographicSize +=
                (TargetOrthographicSize - Camera.main.orthographicSize) * IncreaseFactor;

    }
}
