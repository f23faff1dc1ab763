/*
 * Disables Unity's logger before the first scene loads, silencing Debug.Log.
 */
using UnityEngine;

public static class DebugControl
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnBeforeSceneLoadRuntimeMethod()
    {
        Debug.logger.logEnabled = false;
    }
}
