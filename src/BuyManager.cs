/*
 * Shows a purchase panel filled from a serialized list of BuyInfo entries, and on confirmation
 * charges resources and starts building placement. SetUpBuyMenu stores the chosen index in
 * currentBuyInfo, and BuyCurrentItem reads that same index later. So a SetUpBuyMenu call must come
 * before BuyCurrentItem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BuyManager : MonoBehaviour
{

    public int currentBuyInfo;
    [Header("UI STUFF")]
    public GameObject buyMenu;
    public Text nameItem;
    public Text discription;
    public Text food;
    public Text wood;
    public Text stone;
    public RawImage image;

    [SerializeField]
    private List<BuyInfo> buyInfos = new List<BuyInfo>();

    /// <summary>
    /// An ID outside 0..buyInfos.Count-1 makes the List indexer throw before any UI changes.
    /// </summary>
    public void SetUpBuyMenu(int ID)
    {
        currentBuyInfo = ID;

        nameItem.text = buyInfos[ID].name;
        discription.text = buyInfos[ID].discription;

        food.text = "food: " + buyInfos[ID].requiredResources.food;
        wood.text = "wood: " + buyInfos[ID].requiredResources.wood;
        stone.text = "stone: " + buyInfos[ID].requiredResources.stone;

        image.texture = buyInfos[ID].image;

        buyMenu.SetActive(true);
    }

    public void SetUpBuyMenu(string buyObjectName)
    {
        int buyObjectID = -1;

        // The loop has no break, so if two entries share a name the last one wins; names are
        // compared case-sensitively.
        for (int i = 0; i < buyInfos.Count; i++)
        {
            if (buyObjectName == buyInfos[i].name)
            {
                buyObjectID = i;
            }
        }

        if (buyObjectID == -1)
        {
            throw new System.Exception(buyObjectName + " does not exist in buyInfo.");
        }


        SetUpBuyMenu(buyObjectID);
    }

    public void BuyCurrentItem()
    {

        Resources resourcesScript = GameManager.Instance.resources;
        Resources requiredResources = buyInfos[currentBuyInfo].requiredResources;

        // If any single resource is short, the purchase stops: nothing is charged and the menu
        // stays open. For example, holding food 50 against a price of 60 ends here.
        if (resourcesScript.food < requiredResources.food || resourcesScript.wood < requiredResources.wood || resourcesScript.stone < requiredResources.stone)
        {
            Debug.Log("Not Enough Resources!");
            return;
        }

        // The buyObject string must be one of BuildingManager's keys, or a hut is spawned instead.
        GameManager.Instance.BuildingManager.BuyBuilding(buyInfos[currentBuyInfo].buyObject);

        // resourcesScript is this same object, so with wood 50 and a price of 30 wood becomes 20.
        GameManager.Instance.resources.food = resourcesScript.food - requiredResources.food;
        GameManager.Instance.resources.wood = resourcesScript.wood - requiredResources.wood;
        GameManager.Instance.resources.stone = resourcesScript.stone - requiredResources.stone;

        GameManager.Instance.RefreshResources();

        buyMenu.SetActive(false);
        GameManager.Instance.GuiManager.ToggleBuyMode();
    }

    public void Cancel()
    {
        buyMenu.SetActive(false);
    }
}
