/*
 * A building type whose Interact does nothing, so everything comes from Building.
 */
using Enums;
using UnityEngine;

public class Rocks : Building {
  public override void Interact() {
  }
}
