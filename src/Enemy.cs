/*
 * An enemy that scales its health and hit strength with the day number and hunts the nearest
 * object tagged Unit. Each frame, Attack follows the target on the NavMesh, stops in range, turns
 * to face it and steps a progress bar, and a full bar lands a random hit. A lost target makes it
 * pick a new one, and zero health disables it, which then destroys it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    public float stoppingDistance;

    public bool isOccupied;

    public int health = 100;

    public Slider progressBar;
    public Slider healthBar;
    private float rotationSpeed = 300.0f;

    public RawImage actionIcon;

    public Villager targetVillager;

    NavMeshAgent nav;

    float workTimer = 2f, interval = 0.75f;
    float valueIncrease = 0.05f;

    void Start()
    {
        // Day 1 adds nothing, while day 3 adds 20, giving 120 health.
        int _healthIncrease = (GameManager.Instance.DayManager.dayNumber - 1) * 10;
        health += _healthIncrease;
        healthBar.maxValue = health;
        healthBar.value = health;

        nav = GetComponent<NavMeshAgent>();

        //Attacks closest villager
        AttackClosestVillager();
    }

    int RandomAttackPower() 
    {
        int _powerIncrease = (GameManager.Instance.DayManager.dayNumber - 1) * 15;

        // Integer Random.Range excludes the upper bound, so day 1 yields 20 to 54 and day 2 yields
        // 35 to 69.
        return Random.Range(20 + _powerIncrease, 55 + _powerIncrease);
    }
    void AttackClosestVillager()
    {
        GameObject[] villagers = GameObject.FindGameObjectsWithTag("Unit");

        if (villagers.Length == 0)
            return;

        List<float> villagerdist = new List<float>();

        for (int i = 0; i < villagers.Length; i++)
        {
            // Distances are cut to whole units, so near ties go to whichever unit was found first.
            villagerdist.Add((int)Vector3.Distance(transform.position, villagers[i].transform.position));
        }

        int _indexMinDistance = villagerdist.IndexOf(villagerdist.Min());

        targetVillager = villagers[_indexMinDistance].GetComponent<Villager>();

        StartAttack(targetVillager);
    }

    public void StartAttack(Villager villager)
    {
        targetVillager = villager;
        nav.Resume();
        nav.destination = targetVillager.transform.position;

        workTimer = interval;
    }

    void Attack()
    {
        // A missing, dead or inactive target makes the enemy look for the nearest unit again
        // before going on.
        if (targetVillager == null || targetVillager.health <= 0 || targetVillager.gameObject.activeSelf == false)
        {
            print("Enemy won fight!");
            isOccupied = false;
            AttackClosestVillager();

            if (targetVillager == null)
                return;
        }

        //Giving nav new destination location if villager moves and going too far away
        if (Vector3.Distance(transform.position, nav.destination) > 0.95f + targetVillager.stoppingDistance)
        {
            nav.destination = targetVillager.transform.position;
        }

        // Arrival uses the same range as the repath check, 0.95 plus the villager's stopping
        // distance; for example, a stopping distance of 1 gives 1.95.
        if (Vector3.Distance(transform.position, nav.destination) <= 0.95f + targetVillager.stoppingDistance)
        {
            nav.Stop();

            // If the villager has no foe, this enemy starts the fight; if the villager is already
            // fighting another enemy, this one waits.
            if (targetVillager.enemyTarget == null)
                targetVillager.StartFight(this);
            else if (targetVillager.enemyTarget != this)
                return;

            // Hits only build up while fully facing the target, and while it is still turning the
            // agent is resumed.
            if (LookAtTargetDestination())
            {
                workTimer -= Time.deltaTime;
                if (workTimer <= 0f)
                {
                    isOccupied = true;

                    progressBar.value += valueIncrease;

                    // Later ticks use an eighth of the interval: 0.75 / 8 is about 0.094 seconds
                    // per 0.05 step, so twenty steps fill the bar in about 1.9 seconds.
                    workTimer = interval / 8;

                    if (progressBar.value >= 1f)
                    {
                        targetVillager.SubtractHealth(RandomAttackPower());
                        progressBar.value = 0;
                    }
                }
            }
            else
            {
                nav.Resume();
                return;
            }
        }
    }

    void Update()
    {
        Attack();
    }

    public void SetToOccupied()
    {
        isOccupied = true;
    }

    public void SetToUnoccupied()
    {
        isOccupied = false;
    }

    public void SubtractHealth(int value)
    {
        health -= value;

        if (health <= 0)
        {
            gameObject.SetActive(false);
        }
        else
            RefreshHealthBar();

    }

    public void RefreshHealthBar()
    {
        healthBar.value = health;
    }

    bool LookAtTargetDestination()
    {
        Vector3 _dir = nav.destination - transform.position;
        _dir.y = 0;

        Quaternion _lookRot = Quaternion.LookRotation(_dir);

        // Unity's quaternion equality tolerates tiny differences; RotateTowards reaches the target
        // once it is within one step.
        if (transform.rotation == _lookRot)
            return true;

        // This turns the enemy by at most 300 degrees per second.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, _lookRot, Time.deltaTime * rotationSpeed);
        return false;
    }

    void OnDisable()
    {
        // SubtractHealth disables the enemy at zero health, and that ends here in destruction.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        print("Villager died!");
    }
}
