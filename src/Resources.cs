/*
 * A serializable set of food, wood and stone counts, used both for the stock held and for prices.
 */
using UnityEngine;

[System.Serializable]
public class Resources 
{
    [SerializeField]
    public int food;

    [SerializeField]
    public int wood;

    [SerializeField]
    public int stone;

    public Resources(int food, int wood, int stone)
    {
        this.food = food;
        this.wood = wood;
        this.stone = stone;
    }
}
