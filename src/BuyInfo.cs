/*
 * Serializable shop entry holding an item's name, description, object to buy, resource cost and
 * image.
 */
using UnityEngine;

[System.Serializable]
public class BuyInfo
{
    [SerializeField]
    public string name;

    [SerializeField]
    public string discription;

    [SerializeField]
    public string buyObject;

    [SerializeField]
    public Resources requiredResources;

    [SerializeField]
    public Texture2D image;
}
