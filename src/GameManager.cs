/*
 * Holds the scene-wide singleton through which other scripts reach the managers, selector, prefabs
 * and shared resource pool. Awake registers the first instance; later copies destroy their own
 * component. Besides that, it writes the resource counts to the UI texts, swaps the cursor texture
 * and shows the lose screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GameManager : MonoBehaviour {

    //SINGLETON
    private static GameManager instance;

    [Header("Managers")]
    public BuildingManager BuildingManager;
    public BuyManager BuyManager;
    public GuiManager GuiManager;
    public DayManager DayManager;

    [Header("MISC")]
    public Selector selector;
    public Villager villager;
    public Enemy enemy;
    public GameObject loseScreen;

    public Text food;
    public Text wood;
    public Text stone;

    //Textures
    [Header("CURSORS")]
    public Texture2D cursorDefault;
    public Texture2D cursorBonus;
    public Texture2D cursorInvalid;
    private CursorMode cursorMode = CursorMode.Auto;

    [Header("ACTION ICONS")]
    public Texture2D AttackAction;
    public Texture2D RockAction;
    public Texture2D TreeAction;
    public Texture2D RebuildAction;
    public Texture2D MoveAction;
    public Texture2D FieldAction;

    public List<Storage> storages = new List<Storage>();

    [Header("GUI STUFF")]
    [SerializeField]
    public Resources resources = new Resources(50, 50, 50);

    /// <summary>
    /// A zero hotspot makes the texture's top-left corner the click point.
    /// </summary>
    private Vector2 hotSpot = Vector2.zero;


    private GameManager()
    {

    }

    /// <summary>
    /// Before any Awake has registered an instance, this logs an error and still returns null.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.LogError("GAME MANAGER DOESN'T EXIST IN THE SCENE!");
            }
            return instance;
        }
    }

    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroy(this) removes only this component; the duplicate's GameObject stays in the
            // scene.
            Destroy(this);
        }
    }

    public void RefreshResources()
    {
        food.text = "Food: " + resources.food.ToString();
        wood.text = "Wood: " + resources.wood.ToString();
        stone.text = "Stone: " + resources.stone.ToString();
    }

    public void Start()
    {
        RefreshResources();
        Cursor.SetCursor(cursorDefault, hotSpot, cursorMode);
    }

    //Lose screen
    public void LoseScreen()
    {
        loseScreen.SetActive(true);
        // A timeScale of 0 makes Time.deltaTime 0, which freezes the day timers and the other
        // per-frame movement.
        Time.timeScale = 0;
    }

    public void SetCursor(Enums.CursorType cursorType)
    {
        switch (cursorType)
        {
            case Enums.CursorType.Default:
                Cursor.SetCursor(cursorDefault, hotSpot, cursorMode);
                break;

            case Enums.CursorType.Invalid:
                Cursor.SetCursor(cursorInvalid, hotSpot, cursorMode);
                break;

            case Enums.CursorType.Bonus:
                Cursor.SetCursor(cursorBonus, hotSpot, cursorMode);
                break;

            // Any value not listed falls back to the default cursor.
            default:
                Cursor.SetCursor(cursorDefault, hotSpot, cursorMode);
                break;
        }
    }

    public void GetClosestStorage()
    {

    }
}
