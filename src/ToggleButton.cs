/*
 * Alternates between OnToggleOn and OnToggleOff on each Toggle call. The flag starts false, so the
 * first call fires OnToggleOn.
 */
using UnityEngine;
using UnityEngine.Events;

public class ToggleButton : MonoBehaviour
{
    bool toggleType;

    public UnityEvent OnToggleOn;
    public UnityEvent OnToggleOff;

    public void Toggle()
    {
        if (toggleType)
        {
            // The flag still flips even when the event is null.
            if (OnToggleOff != null)
            {
                OnToggleOff.Invoke();
            }
            toggleType = false;
        }
        else
        {
            if (OnToggleOn != null)
            {
                OnToggleOn.Invoke();
            }
            toggleType = true;
        }
    }
}
