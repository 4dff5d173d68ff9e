using UnityEngine;
using Enums;
using UnityEngine.AI;

/// <summary>
/// Base for everything a villager can be sent to; isOccupied allows one worker at a time.
/// </summary>
public abstract class Building : MonoBehaviour
{
    public float stoppingDistance;

    public bool interactable = true, isOccupied;
    public bool canRepair;
    public bool isNature;

    public int health = 100;
    public bool alignOnFace = true;

    public BuildingType buildingType;

    public void SetToOccupied()
    {
        isOccupied = true;
    }

    public void SetToUnoccupied()
    {
        isOccupied = false;
    }

    public abstract void Interact();

    /// <summary>
    /// Subtracts health and does what is required once health is 0
    /// </summary>
    /// <param name="value">Value subtracted from health</param>
    public void SubtractHealth(int value)
    {
        health -= value;

        // Health at 0 or below hides the building rather than destroying it.
        if(health <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void OnPlacement()
    {

    }
}
