/*
 * Building subtype whose Interact override does nothing when called.
 */
using UnityEngine;

public class Walls : Building
{
    public override void Interact()
    {
    }
}
