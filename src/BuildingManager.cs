/*
 * Creates a copy of the prefab that matches a building key and hands it to the scene's Selector
 * for placement. BuyBuilding first puts the selector into building mode, then clones the prefab.
 * It saves the clone's own material on the selector and swaps in the selector's green placement
 * material. Finally it routes the clone's good and bad placement callbacks to the selector, and
 * gives the selector the clone's offset and Building component.
 */
using UnityEngine;

public class BuildingManager : MonoBehaviour {

    public GameObject hut;
    public GameObject largeHut;
    public GameObject farm;
	public GameObject sapling;
    public GameObject barracks;
    public GameObject storage;
    public GameObject walls;
    public GameObject mine;

    public void BuyBuilding(string building)
    {
        Selector selectorScript = GameManager.Instance.selector;

        selectorScript.SetToBuildingMode();

        // Keys are matched exactly and case-sensitively, so the large hut needs "largehut", not
        // "largeHut".
        switch (building)
        {
            case "hut":
                selectorScript.boughtBuilding = Instantiate(hut);
                break;

            case "farm":
                selectorScript.boughtBuilding = Instantiate(farm);
                break;

			case "storage":
				selectorScript.boughtBuilding = Instantiate(storage);
				break;

			case "sapling":
				selectorScript.boughtBuilding = Instantiate(sapling);
				break;

            case "barracks":
                selectorScript.boughtBuilding = Instantiate(barracks);
                break;

            case "walls":
                selectorScript.boughtBuilding = Instantiate(walls);
                break;

            case "mine":
                selectorScript.boughtBuilding = Instantiate(mine);
                break;

            case "largehut":
                selectorScript.boughtBuilding = Instantiate(largeHut);
                break;

            // An unknown key logs an error but still spawns a hut, so the steps below always have
            // an object to work on.
            default:
                Debug.LogError(building + " does not exist!");
                selectorScript.boughtBuilding = Instantiate(hut);
                break;
        }
        Renderer boughtBuildingRenderer = selectorScript.boughtBuilding.GetComponent<Renderer>();
        selectorScript.buildingPreviousMaterial = boughtBuildingRenderer.material;
        boughtBuildingRenderer.material = selectorScript.greenPlacement;

        // The prefab needs Renderer, BuildingPlacement and Building components; if one is missing,
        // GetComponent returns null and the member access throws.
        BuildingPlacement placementScript = selectorScript.boughtBuilding.GetComponent<BuildingPlacement>();
        placementScript.OnGoodPlacement = selectorScript.SetToGoodPlacement;
        placementScript.OnBadPlacement = selectorScript.SetToBadPlacement;

        selectorScript.buildOffset = placementScript.offset;
        GameManager.Instance.selector.building = GameManager.Instance.selector.boughtBuilding.GetComponent<Building>();
    }
}
