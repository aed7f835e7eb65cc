/*
 * Places hurdle prefabs up the y axis under HurdleParent. Start puts Hurdle[0] at y 15, then
 * spawnHurdlesInStart-1 random ones from y 35, each advancing nextHurdlePos by hurdle_gap; with a
 * gap of 20 and the default 3, hurdles sit at 15, 35 and 55.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class HurdleManager : MonoBehaviour {

	public int hurdle_gap;
	private int nextHurdlePos = 35;
	private int randomNum;

	private GameObject randomHurdle;

	public GameObject HurdleParent;
	public GameObject[] Hurdle;
	public int spawnHurdlesInStart = 3;

	void Start () {
		
			
		SpawnFirstHurdle();
		for (int i = 0; i < spawnHurdlesInStart-1; i++)
		{
			SpawnNewHurdle();
		}
	}

	public void SpawnNewHurdle()
	{
		// The integer Range excludes its upper bound and starts at 1, so index 0 is placed only by
		// SpawnFirstHurdle.
		randomNum = UnityEngine.Random.Range(1, Hurdle.Length);
		randomHurdle = Hurdle[randomNum];
		GameObject hurdle = Instantiate(randomHurdle, new Vector2(0, nextHurdlePos), Quaternion.identity);
		hurdle.transform.SetParent(HurdleParent.transform);
		nextHurdlePos += hurdle_gap;
	}
		

	public void SpawnFirstHurdle()
	{ 
		GameObject hurdle = Instantiate(Hurdle[0]);
		hurdle.transform.position = new Vector2 (0, 15f);
		hurdle.transform.SetParent(HurdleParent.transform);
	}
}
