/*
 * On placement it turns its NavMeshObstacle off, so navigation agents are not blocked by it.
 */
using UnityEngine;
using UnityEngine.UI;
using Enums;
using UnityEngine.AI;

public class Mine : Building 
{
    public override void Interact()
    {
    }

    public override void OnPlacement()
    {
        base.OnPlacement();

        GetComponent<NavMeshObstacle>().enabled = false;
    }
}
