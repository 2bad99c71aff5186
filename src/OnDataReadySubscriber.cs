/*
 * Registers for the "OnDataReady" notification on Awake, runs DoAwake once, and forwards
 * notifications to DoOnDataReady only after that setup has run.
 */
using UnityEngine;

public class OnDataReadySubscriber : MonoBehaviour
{
    private bool _initialized;

    private void Awake()
    {
        // Listen for "OnDataReady" event
        NotificationCenter.DefaultCenter.AddObserver(this, "OnDataReady");
        InitializeSelf();
    }

    private void InitializeSelf()
    {
        if (!_initialized)
        {
            DoAwake();
            _initialized = true;
        }
    }

    private void OnDataReady()
    {
        if (!_initialized)
        {
            return;
        }
        DoOnDataReady();
    }

    protected virtual void DoAwake() { }
    protected virtual void DoOnDataReady() { }
}
