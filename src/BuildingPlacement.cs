using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// This class is used for checking if someting can be placed in that position
/// </summary>
public class BuildingPlacement : MonoBehaviour
{
    public float offset;

    /// <summary>
    /// All tags which doesn't allow placement of building on top of
    /// </summary>
    string[] cantPlaceOnTopOf = new string[] { "Obstacle", "Unit", "Building", "Tree", "Enemy" };

    /// <summary>
    /// Clears all the bound events
    /// </summary>
    public void ClearEvents()
    {
        // Called on placement so the placed building no longer recolours the selector.
        OnBadPlacement = null;
        OnGoodPlacement = null;
    }

    /// <summary>
    /// Any tag in cantPlaceOnTopOf entering the trigger marks the spot bad; other tags are ignored.
    /// </summary>
    void OnTriggerEnter(Collider collision)
    {
        if (!enabled)
            return;

        // Only fires when a handler is bound, so a cleared placement script does nothing.
        if (cantPlaceOnTopOf.Contains(collision.transform.tag) && OnBadPlacement != null)
            OnBadPlacement();
    }

    /// <summary>
    /// Any exit counts as good placement, even when another blocking collider is still overlapping.
    /// </summary>
    void OnTriggerExit(Collider collision)
    {
        if (!enabled)
            return;

        if (OnGoodPlacement != null)
            OnGoodPlacement();
    }

    public Action OnBadPlacement;
    public Action OnGoodPlacement;
}
