/*
 * A building that holds harvest values, and its Interact does nothing.
 */
using UnityEngine;

public class Farm : Building {
  public int harvestIncome;
  public float harvestInterval;

  public override void Interact() {
  }
}
