using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.AI;

public class Selector : MonoBehaviour
{
    public List<Villager> units;

    public SelectionMode mode;

    Vector3 goHere;
    Ray ray;
    RaycastHit hit;

    public enum SelectionMode
    {
        Unit,
        Building
    }

    //Add boolean for more flexible placing; Instead of using tags
    public bool isPlacementBad;

    //Add public GameObject to hold the object that you have bought
    public GameObject boughtBuilding;
    public Building building;

    //Add public Material for good placement of a building
    public Material greenPlacement;
    //Add public Material for bad placement of a building
    public Material redPlacement;
    //Add public Material so it updates with a new building and not using the old material
    public Material buildingPreviousMaterial;

    public float buildOffset;
    
    //Add private Vector3 for getting the normal of the plane you are building on
    Vector3 groundNormal;

    bool isRotating;

    public float buildingRotationSpeed = 300.0f;

    void Start()
    {
        
    }

    void Update()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        Debug.DrawRay(ray.origin, transform.position, Color.red);

        //Select "ALL" idle units
        if(Input.GetKeyDown(KeyCode.Q))
            SelectAllIdleUnits();

        // Nothing below runs when the cursor ray hits no collider.
        if (Physics.Raycast(ray, out hit))
        {
            switch (mode)
            {
                case SelectionMode.Unit:
                    WithSelectedUnit();
                    break;
                case SelectionMode.Building:
                    DragBuilding();
                    break;
            }

            //Select unit
            if (Input.GetButtonDown("Fire1") && !EventSystem.current.IsPointerOverGameObject() && mode == SelectionMode.Unit)
                SelectUnit();

            //Assign villager to work!
            if (Input.GetButtonDown("Fire2") && !EventSystem.current.IsPointerOverGameObject())
            {
                goHere = hit.point;

                switch(mode)
                {
                    case SelectionMode.Unit:
                        if (hit.transform.tag == "Ground")
                            UnitsGoHere(hit.point);

                        if (hit.transform.tag == "Building")
                            InteractWithBuilding(hit.transform.GetComponent<Building>());

                        if (hit.transform.tag == "Enemy")
                            UnitsAttackEnemy();
                        break;
                    case SelectionMode.Building:
                        break;
                }
            }

            //Place building
            if (Input.GetButtonUp("Fire1") && !EventSystem.current.IsPointerOverGameObject())
            {
                switch(mode)
                {
                    case SelectionMode.Building:
                        PlaceBuilding();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Makes the building follow mouse pointer and check if it is in bad or good position
    /// </summary>
    void DragBuilding()
    {
        // If you hold down left click when you are building, you can rotate the building
        // left to right
        if(Input.GetButton("Fire1"))
        {
            // When the building is aligned with the ground, it is rotated around the normal of the ground under it
            if (building.alignOnFace)
            {
                Quaternion _rot = Quaternion.FromToRotation(Vector3.forward, groundNormal);
                // Mouse X is applied about the ground normal, which maps to the building's forward
                // axis after FromToRotation.
                boughtBuilding.transform.Rotate(_rot * new Vector3(0, 0, -Input.GetAxis("Mouse X")) * Time.deltaTime * buildingRotationSpeed, Space.World);
            } 
            else
                boughtBuilding.transform.Rotate(new Vector3(0, -Input.GetAxis("Mouse X") * Time.deltaTime * buildingRotationSpeed, 0), Space.World);

            // Confines the cursor while rotating; PlaceBuilding sets it back to None.
            Cursor.lockState = CursorLockMode.Confined;

            isRotating = true;
            return;
        }

        // Once rotated, the building stays where it is until it is placed
        if (isRotating == true)
            return;

        //Set to Ignore Raycast layer
        boughtBuilding.layer = 2;

        groundNormal = hit.normal;

        //Follow the ground and raycast Position
        boughtBuilding.transform.position = hit.point + Vector3.up * buildOffset;

        if (building.alignOnFace)
            boughtBuilding.transform.rotation = Quaternion.FromToRotation(Vector3.forward, groundNormal);
        
        //Check if it's placed in bad position
        if (hit.transform.tag != "Ground")
            SetToBadPlacement();
    }

    /// <summary>
    /// Confirms the boughtBuilding GameObject's placement
    /// </summary>
    void PlaceBuilding()
    {
        // Reset before the checks, so a rejected drop can still be dragged again.
        isRotating = false;
        if (isPlacementBad || hit.transform.tag != "Ground")
            return;

        GameManager.Instance.SetCursor(Enums.CursorType.Default);

        Cursor.lockState = CursorLockMode.None;

        //Set to default layer
        boughtBuilding.layer = 0;

        mode = SelectionMode.Unit;

        //Get Script -> clear events -> disable script -> set face material
        var _buildingScript = boughtBuilding.GetComponent<BuildingPlacement>();
        _buildingScript.ClearEvents();
        _buildingScript.enabled = false;

        //Set building on NavMesh
        boughtBuilding.GetComponent<NavMeshObstacle>().enabled = true;

        boughtBuilding.GetComponent<Renderer>().material = buildingPreviousMaterial;

        //Run the placement routine of the building
        var _buildingLoc = boughtBuilding.GetComponent<Building>();
        _buildingLoc.OnPlacement();

        // Cleared so later calls cannot change the placed building.
        boughtBuilding = null;
    }

    /// <summary>
    /// Sets object to green position
    /// </summary>
    public void SetToGoodPlacement()
    {
        boughtBuilding.GetComponent<Renderer>().material = greenPlacement;
        isPlacementBad = false;

        GameManager.Instance.SetCursor(Enums.CursorType.Bonus);
    }

    /// <summary>
    /// Sets object to red position
    /// </summary>
    public void SetToBadPlacement()
    {
        boughtBuilding.GetComponent<Renderer>().material = redPlacement;
        isPlacementBad = true;

        GameManager.Instance.SetCursor(Enums.CursorType.Invalid);
    }

    /// <summary>
    /// Looks for all idle units on the maps and selects them all
    /// </summary>
    void SelectAllIdleUnits()
    {
        ClearUnits();

        var units = GameObject.FindGameObjectsWithTag("Unit");
        foreach (var unit in units)
        {
            var _villager = unit.GetComponent<Villager>();

            // Villagers that are fighting, working or storing are not idle and are skipped.
            if (_villager.AI == Villager.Behaviors.Fight ||
                _villager.AI == Villager.Behaviors.Work ||
                _villager.AI == Villager.Behaviors.Storage)
                continue;

            this.units.Add(_villager);
            _villager.SetSelectionCircle(true);
        }
    }

    void SelectUnit()
    {
        if (!Input.GetKey(KeyCode.LeftShift))
            ClearUnits();

        GameManager.Instance.SetCursor(Enums.CursorType.Default);

        if (hit.transform.tag == "Unit")
        {
            var unit = hit.transform.GetComponent<Villager>();
            // Fighting villagers cannot be selected or given new orders.
            if (unit.AI == Villager.Behaviors.Fight)
                return;

            // Selecting a villager stops its current action and holds it where it stands.
            unit.ClearAction();
            unit.GoToDestination(unit.transform.position);
            units.Add(unit);
            units[units.Count - 1].SetSelectionCircle(true);
        }
        else if (!Input.GetKey(KeyCode.LeftShift))
            ClearUnits();
    }

    /// <summary>
    /// With the selected unit, with raycast do stuff like hovering over buildings which unit can be assigned to!
    /// </summary>
    void WithSelectedUnit()
    {
        if (units.Count == 0)
            return;

        if (hit.transform.tag == "Ground")
            GameManager.Instance.SetCursor(Enums.CursorType.Default);

        else if (hit.transform.tag == "Building")
        {
            var _building = hit.transform.GetComponent<Building>();

            if (_building.interactable == false || _building.isOccupied == true)
            {
                GameManager.Instance.SetCursor(Enums.CursorType.Invalid);
            }
            else
                GameManager.Instance.SetCursor(Enums.CursorType.Bonus);
        }

        else if (hit.transform.tag == "Enemy")
        {
            var _enemy = hit.transform.GetComponent<Enemy>();
            if (_enemy.isOccupied == true)
            {
                GameManager.Instance.SetCursor(Enums.CursorType.Invalid);
            }
            else
                GameManager.Instance.SetCursor(Enums.CursorType.Bonus);
        }
    }

    void UnitsGoHere(Vector3 destination)
    {
        if (units.Count == 0)
            return;

        for (int i = 0; i < units.Count; i++)
        {
            units[i].GoToDestination(destination);
            units[i].SetWork(Enums.ActionType.Move);
            units[i].ClearAction();
        }
    }

    void UnitsAttackEnemy()
    {
        var _enemy = hit.transform.GetComponent<Enemy>();
        if (_enemy.isOccupied == true)
            return;

        // Only the first selected villager is sent; the loop ends after one pass.
        for (int i = 0; i < units.Count; i++)
        {
            units[i].ClearAction();
            units[i].StartFight(_enemy);
            // Marks the enemy taken so the next right-click cannot send another villager.
            _enemy.isOccupied = true;
            break;
        }
    }

    void InteractWithBuilding(Building building)
    {
        if (building.interactable == false || building.isOccupied)
            return;

        for (int i = 0; i < units.Count; i++)
        {
            // Only an idle villager is assigned, and only one per building.
            if (units[i].AI == Villager.Behaviors.Idle)
            {
                units[i].StartWork(building);
                units[i].ClearAction();
                // The building becomes free again when that villager's action is cleared.
                units[i].OnClearAction = building.SetToUnoccupied;
                building.isOccupied = true;
                break;
            }
        }
    }

    void ClearUnits()
    {
        for (int i = 0; i < units.Count; i++)
        {
            units[i].SetSelectionCircle(false);
        }
        units.Clear();
    }

    //Method for bought buildings through shop for selectionMode
    public void SetToBuildingMode()
    {
        mode = SelectionMode.Building;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawCube(goHere, new Vector3(1, 1, 1));
    }
}
