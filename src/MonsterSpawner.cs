/*
 * At Start, hides its mesh and adds itself to DayManager's enemy spawn points.
 */
using UnityEngine;

public class MonsterSpawner : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<MeshRenderer>().enabled = false;
        GameManager.Instance.DayManager.enemySpawners.Add(this.gameObject);		
	}
}
