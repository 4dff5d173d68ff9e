/*
 * Runs a day/night cycle on countdown timers. Update dispatches on dayState; each phase eases both
 * lights toward their start intensity or zero and counts timeLeft down. When timeLeft reaches
 * zero, the other phase starts with its own song and length. DayStart also increments dayNumber
 * and removes every "Enemy"-tagged object. During the night, after a grace period, an attempt runs
 * every monsterSpawnInterval seconds and places an Enemy at a random registered spawner. The
 * chance of a spawn grows with dayNumber.
 */
using System.Collections.Generic;
using UnityEngine;

public class DayManager : MonoBehaviour {

    [Header("SONGS")]
    AudioSource audioSource;
    public AudioClip daySong;
    public AudioClip nightSong;

    public float dayLength = 300f;
    public float nightLength = 180f;

    public float timeLeft;
    public int dayNumber;

    public float monsterTimerLeft = 10;
    public float monsterSpawnInterval = 5;
    public float monsterSpawnGracePeriod = 15;

    public float dayChangeSpeed = 1f;

    public Light sun1;
    public Light sun2;
    float sun1Intensity;
    float sun2Intensity;

    public List<GameObject> enemySpawners;

    public enum DayState
    {
        Day,
        Night
    }

    public DayState dayState;

    void Start () {
        // The starting intensities become the daytime targets that Day eases back toward.
        sun1Intensity = sun1.intensity;
        sun2Intensity = sun2.intensity;
        audioSource = GetComponent<AudioSource>();
        // Start begins with DayStart, so the first day is dayNumber 1.
        DayStart();
        // Neither phase start resets this timer, so whatever is left at dawn carries into the next
        // night.
        monsterTimerLeft = monsterSpawnInterval;
	}
	
	void Update () {
        switch (dayState)
        {
            case DayState.Day:
                Day();
                break;

            case DayState.Night:
                Night();
                break;
        }
	}

    void DayStart()
    {
        audioSource.clip = daySong;
        audioSource.Play();
        dayNumber += 1;
        timeLeft = dayLength;
        dayState = DayState.Day;
        DeleteAllEnemies();
    }

    void NightStart()
    {
        audioSource.clip = nightSong;
        audioSource.Play();
        dayState = DayState.Night;
        timeLeft = nightLength;
    }

    void Day()
    {
        // The factor dayChangeSpeed*deltaTime gives an easing curve: at 1 and 60 fps, each frame
        // closes about 1/60 of the remaining gap. A factor of 1 or more snaps straight to the
        // target.
        sun1.intensity = Mathf.Lerp(sun1.intensity, sun1Intensity, dayChangeSpeed * Time.deltaTime);
        sun2.intensity = Mathf.Lerp(sun2.intensity, sun2Intensity, dayChangeSpeed * Time.deltaTime);
        timeLeft -= Time.deltaTime;

        // Any overshoot below zero is dropped, because NightStart resets timeLeft to the full
        // nightLength.
        if (timeLeft <= 0)
        {
            NightStart();
        }
    }

    void Night()
    {
        sun1.intensity = Mathf.Lerp(sun1.intensity, 0, dayChangeSpeed * Time.deltaTime);
        sun2.intensity = Mathf.Lerp(sun2.intensity, 0, dayChangeSpeed * Time.deltaTime);
        timeLeft -= Time.deltaTime;

        SpawnEnemyChance();

        if (timeLeft <= 0)
        {
            DayStart();
        }
    }

    void SpawnEnemyChance()
    {
        // With nightLength 180 and a grace of 15, attempts begin once timeLeft is 165 or less,
        // which is 15 seconds into the night.
        if (timeLeft <= nightLength - monsterSpawnGracePeriod)
        {
            monsterTimerLeft -= Time.deltaTime;
            if (monsterTimerLeft <= 0)
            {

                print("Tried to spawn Monster!");
                monsterTimerLeft = monsterSpawnInterval;
                // The timer is reset before the roll, so a failed roll still waits a full
                // interval. A spawn needs Random.value + dayNumber/10 of at least 0.9. On day 1
                // that means a value of 0.8 or more, about a 20% chance. From day 9 every attempt
                // spawns.
                if (Random.value + dayNumber / 10f < 0.9f)
                {
                    return;
                }
                Enemy newEnemy = Instantiate(GameManager.Instance.enemy);
                // The integer Random.Range excludes its upper bound, so any spawner can be chosen.
                // With no spawners, the index 0 throws.
                newEnemy.transform.position = enemySpawners[Random.Range(0, enemySpawners.Count)].transform.position;
            }
        }
    }

    void DeleteAllEnemies()
    {
        foreach (GameObject item in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Destroy(item);
        }
    }
}
