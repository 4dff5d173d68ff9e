/*
 * A building type whose Interact does nothing, so everything comes from Building.
 */
using UnityEngine;
using UnityEngine.UI;
using Enums;

public class Tree : Building 
{
    public override void Interact()
    {
    }
}
