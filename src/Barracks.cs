/*
 * Once placed, re-enables each villager in its list and detaches it from the building so it moves
 * independently.
 */
using System.Collections.Generic;
using UnityEngine;

public class Barracks : Building
{
    public List<Villager> villagers;

    public override void Interact()
    {
    }

    public override void OnPlacement()
    {
        base.OnPlacement();

        for (int i = 0; i < villagers.Count; i++)
        {
            villagers[i].gameObject.SetActive(true);
            villagers[i].transform.parent = null;
        }
    }
}
