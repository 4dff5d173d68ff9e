/*
 * Runs one selectable unit as a state machine: each frame Update hands control to the Idle, Move,
 * Work, Fight or Storage handler chosen by AI. The public entry points GoToDestination, StartWork
 * and StartFight set that state, point the NavMeshAgent and resume it. Work fills a progress bar
 * while the unit stands facing a building, then sends it to the nearest storage, where Storage
 * credits resources by work type and sends it back. Fight does the same against an Enemy, dealing
 * random damage each time the bar fills. Losing all health disables the object, which destroys it
 * and shows the lose screen if no active units remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The attribute guarantees a NavMeshAgent, so the GetComponent call in Start finds one.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class Villager : MonoBehaviour
{
    public enum Behaviors { Idle, Move, Work, Fight, Storage };
    public enum WorkType { Farming, Storing, Repairing, Mining, Chopping}

    public float stoppingDistance;
    public GameObject selectionCircle;
    public Slider progressBar;
    public Slider healthBar;
    public RawImage actionIcon;

    NavMeshAgent nav;
    public Behaviors AI;
    public WorkType work;
    public Building workPlace;
    public Enemy enemyTarget;
    public Action OnClearAction;

    /// <summary>
    /// Kept so a villager whose workplace is destroyed can still walk back to where it stood.
    /// </summary>
    private Vector3 lastKnownWorkPlace;
    public int health = 100;
    private float rotationSpeed = 300f;
    /// <summary>
    /// Seconds left until the next bar increment. Work resets it to interval, so 20 ticks of 0.05
    /// take about 15 s to fill the bar.
    /// </summary>
    private float workTimer = 2f;
    private float interval = 0.75f;
    private float valueIncrease = 0.05f;

    public void ClearAction()
    {
        if (OnClearAction != null)
        {
            OnClearAction();
        }
    }

    private void Start()
    {
        nav = GetComponent<NavMeshAgent>();
        // The agent starts halted until an order resumes it.
        nav.Stop();
        // The bar's maximum is the starting health, so it shows absolute hit points.
        healthBar.maxValue = health;
        healthBar.value = health;
    }

    private void Update()
    {
        switch(AI)
        {
            case Behaviors.Idle:
                Idle();
                break;
            case Behaviors.Move:
                Move();
                break;
            case Behaviors.Work:
                Work();
                break;
            case Behaviors.Fight:
                Fight();
                break;
            case Behaviors.Storage:
                Storage();
                break;
            default:
                Idle();
                break;
        }
    }

    private int RandomAttackPower()
    {
        // The integer overload excludes the upper bound, so damage is 10 to 44.
        return UnityEngine.Random.Range(10, 45);
    }

    public void StartFight(Enemy enemy)
    {
        nav.Resume();
        AI = Behaviors.Fight;
        enemyTarget = enemy;
        nav.destination = enemyTarget.transform.position;
        SetWork(Enums.ActionType.Attack);
        progressBar.gameObject.SetActive(true);
        healthBar.gameObject.SetActive(true);
        // The first attack tick comes after 0.75 / 6 = 0.125 s.
        workTimer = interval / 6f;
        print("Villager going to fight!");
        // Also removes the villager from the selector's unit list.
        Deselect();
    }

    void ToggleArmor()
    {

    }

    private void Idle()
    {

    }

    private void Fight()
    {
        // If enemey is dead, stop progress bar
        if(enemyTarget == null || enemyTarget.health <= 0 || !enemyTarget.gameObject.activeSelf)
        {
            print("Villager won fight!");
            progressBar.gameObject.SetActive(false);
            healthBar.gameObject.SetActive(false);

            // Clears the action icon and returns to Idle with the agent halted.
            SetWork(Enums.ActionType.None);
            AI = Behaviors.Idle;
            enemyTarget = null;
            nav.Stop();
            return;
        }

        // Update destination to enemy position if moved
        if (Vector3.Distance(transform.position, nav.destination) > 0.95f + enemyTarget.stoppingDistance)
        {
            // Only refreshed while the villager is farther than reach from its current
            // destination, so the target stops being tracked once it is within reach.
            nav.destination = enemyTarget.transform.position;
        }

        // If enemey is occupied, don't move closer
        if (enemyTarget.targetVillager != this && enemyTarget.isOccupied)
            return;

        // Move towards enemy
        if (Vector3.Distance(transform.position, nav.destination) <= 0.95f + enemyTarget.stoppingDistance)
        {
            // Reach is 0.95 plus the enemy's own stoppingDistance.
            nav.Stop();

            // Asks the enemy to attack this villager unless it already targets it.
            if(enemyTarget.targetVillager != this)
            {
                enemyTarget.StartAttack(this);
            }

            // Damage only accrues while the villager faces the destination, and
            // LookAtTargetDestination turns it a little each frame until then.
            if (LookAtTargetDestination())
            {
                // Attack Progress Bar
                workTimer -= Time.deltaTime;
                if (workTimer <= 0)
                {
                    progressBar.value += valueIncrease;
                    // Fight ticks reset to 0.75 / 8 = 0.09375 s, so 20 ticks of 0.05 land a hit
                    // roughly every 1.9 s.
                    workTimer = interval / 8f;

                    // Enemy takes damage
                    if (progressBar.value >= 1)
                    {
                        enemyTarget.SubtractHealth(RandomAttackPower());
                        // The bar restarts after each hit.
                        progressBar.value = 0;
                    }
                }
            }
            else
            {
                nav.Resume();
            }
        }
    }

    private void Move()
    {
        if (progressBar.gameObject.activeSelf)
        {
            progressBar.gameObject.SetActive(false);
        }

        // Arrival is within 0.95 units of the destination, with no per-target reach added.
        if (Vector3.Distance(transform.position, nav.destination) <= 0.95f)
        {
            nav.Stop();
            AI = Behaviors.Idle;
            SetWork(Enums.ActionType.None);
        }
    }

    private void Farm()
    {

    }

    public void GoToDestination(Vector3 destination)
    {
        AI = Behaviors.Move;
        nav.Resume();
        nav.destination = destination;
    }

    public void StartWork(Building building)
    {
        nav.Resume();
        AI = Behaviors.Work;
        workPlace = building;
        lastKnownWorkPlace = workPlace.transform.position;
        nav.destination = workPlace.transform.position;

        // Building types not listed here leave the icon and work type unchanged.
        if (building.buildingType == Enums.BuildingType.Farm)
        {
            SetWork(Enums.ActionType.Field);
        }
        else if (building.buildingType == Enums.BuildingType.Mining)
        {
            SetWork(Enums.ActionType.Rock);
        }
        else if (building.buildingType == Enums.BuildingType.Storage)
        {
            SetWork(Enums.ActionType.Move);
        }
        else if (building.buildingType == Enums.BuildingType.Tree)
        {
            SetWork(Enums.ActionType.Tree);
        }

        progressBar.gameObject.SetActive(true);
        // The first work tick comes one full interval after the order.
        workTimer = interval;
        print("Villager going to work!");
    }

    private void Work()
    {
        // Reach is 0.95 plus the building's own stoppingDistance.
        if (Vector3.Distance(transform.position, nav.destination) <= (0.95f + workPlace.stoppingDistance))
        {
            nav.Stop();

            if (LookAtTargetDestination())
            {
                // Work Progress Bar
                workTimer -= Time.deltaTime;
                if (workTimer <= 0)
                {
                    progressBar.value += valueIncrease;
                    workTimer = interval;

                    // Give resources to player
                    if (progressBar.value >= 1)
                    {
                        // This switches the state to Storage. The bar stays at or above 1 until
                        // Storage resets it on arrival.
                        GoToClosestStorage();

                        // Nature resources get depleted
                        if (workPlace.isNature)
                        {
                            // Nature workplaces lose 17 health each time the bar fills.
                            workPlace.SubtractHealth(17);
                        }
                    }
                }
            }
            else
            {
                nav.Resume();
            }
        }
    }

    private void GoToClosestStorage()
    {
        // With no storages the method returns and the state is left unchanged.
        if (GameManager.Instance.storages.Count <= 0)
        {
            print("There are no storages!");
            return;
        }

        List<int> distances = new List<int>();
        for (int i = 0; i < GameManager.Instance.storages.Count; i++)
        {
            // Distances are truncated to whole units, so storages at 3.2 and 3.9 both count as 3
            // and IndexOf picks the one listed first.
            distances.Add((int)Vector3.Distance(transform.position, GameManager.Instance.storages[i].transform.position));
        }
        int min = distances.Min();

        int indexClosest = distances.IndexOf(min);

        nav.Resume();
        AI = Behaviors.Move;
        nav.destination = GameManager.Instance.storages[indexClosest].transform.position;
        // The Storage handler takes over from here and checks each frame for arrival.
        AI = Behaviors.Storage;
    }

    // Smooth lookat
    bool LookAtTargetDestination()
    {
        // Find vector from player to target position
        Vector3 targetPosition = nav.destination - transform.position;
        // Zeroing height makes the villager turn only around the vertical axis.
        targetPosition.y = 0;

        // If at target, return true
        Quaternion lookRotation = Quaternion.LookRotation(targetPosition);
        // Unity's quaternion equality allows a tiny tolerance, so the last RotateTowards step
        // counts as facing. Turning is capped at 300 degrees per second, so a 90 degree turn takes
        // 0.3 s.
        if (transform.rotation == lookRotation)
            return true;

        // If not, rotate towards target and return false
        transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, Time.deltaTime * rotationSpeed);
        return false;
    }

    public void SetWork(Enums.ActionType actionType)
    {
        // Only Field, Rock and Tree change the work type. Other action types keep the previous
        // one, which Storage later uses to pick the resource credited.
        switch (actionType)
        {
            case Enums.ActionType.None:
                actionIcon.gameObject.SetActive(false);
                break;
            case Enums.ActionType.Attack:
                actionIcon.gameObject.SetActive(true);
                actionIcon.texture = GameManager.Instance.AttackAction;
                break;
            case Enums.ActionType.Field:
                actionIcon.gameObject.SetActive(true);
                actionIcon.texture = GameManager.Instance.FieldAction;
                work = WorkType.Farming;
                break;
            case Enums.ActionType.Move:
                actionIcon.gameObject.SetActive(true);
                actionIcon.texture = GameManager.Instance.MoveAction;
                break;
            case Enums.ActionType.Rebuild:
                actionIcon.gameObject.SetActive(true);
                actionIcon.texture = GameManager.Instance.RebuildAction;
                break;
            case Enums.ActionType.Rock:
                actionIcon.gameObject.SetActive(true);
                actionIcon.texture = GameManager.Instance.RockAction;
                work = WorkType.Mining;
                break;
            case Enums.ActionType.Tree:
                actionIcon.gameObject.SetActive(true);
                actionIcon.texture = GameManager.Instance.TreeAction;
                work = WorkType.Chopping;
                break;
            default:
                break;
        }
    }

    // Toggle selection circle
    public void SetSelectionCircle(bool value)
    {
        selectionCircle.SetActive(value);
    }

    private void Storage()
    {
        // Unlike Work, arrival here ignores the storage's stoppingDistance.
        if (Vector3.Distance(transform.position, nav.destination) <= 0.95f)
        {
            // Give resources to player
            print("At Storage");
            // Resets the bar for the next work cycle.
            progressBar.value = 0;
            nav.Resume();
            AI = Behaviors.Work;

            // If building does not exist, go back to last known place
            if (workPlace == null || workPlace.health <= 0)
            {
                // Calling Move right away lets it detect arrival in the same frame if the villager
                // is already near that spot.
                nav.destination = lastKnownWorkPlace;
                AI = Behaviors.Move;

                SetWork(Enums.ActionType.None);
                Move();
            }
            else
            {
                nav.destination = workPlace.transform.position;
                // Farming, Chopping and Mining each credit 5 food, wood or stone. Storing and
                // Repairing credit nothing, but the display is still refreshed.
                switch (work)
                {
                    case WorkType.Farming:
                        GameManager.Instance.resources.food += 5;
                        break;
                    case WorkType.Chopping:
                        GameManager.Instance.resources.wood += 5;
                        break;
                    case WorkType.Mining:
                        GameManager.Instance.resources.stone += 5;
                        break;
                    default:
                        break;
                }
                GameManager.Instance.RefreshResources();
            }

        }
    }

    public void OnTriggerEnter(Collider collider)
    {
    }

    public void SubtractHealth(int value)
    {
        // Health can go below zero. At zero or less the object is disabled and the bar is not
        // refreshed.
        health -= value;

        if (health <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            RefreshHealthBar();
        }
    }

    public void RefreshHealthBar()
    {
        healthBar.value = health;
    }

    private void OnDisable()
    {
        // Disabling the object destroys it, so death runs SetActive(false), then OnDisable, then
        // OnDestroy.
        Destroy(gameObject);
    }

    public void Deselect()
    {
        selectionCircle.SetActive(false);
        // Removes this unit from the selector's list of units as well as hiding its selection
        // circle.
        GameManager.Instance.selector.units.Remove(this);
    }

    private void OnDestroy()
    {
        print("Villager died!");
        ClearAction();

        // Only active objects are returned, so this villager, already disabled, is not counted
        // among the survivors.
        var GOs = GameObject.FindGameObjectsWithTag("Unit");
        if (GOs.Length <= 0)
        {
            GameManager.Instance.LoseScreen();
        }
    }
}
