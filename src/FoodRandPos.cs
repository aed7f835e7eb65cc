/*
 * Spawns a random number of food items at offsets from foodPosArray around this object, parenting
 * each item to it.
 */
using UnityEngine;
using System;

public class FoodRandPos : MonoBehaviour {

    int spawnFoodCount, randomNum;
    int num = -1;
    public Vector2[] foodPosArray;
    public int min_FoodSpawn;
    public int max_FoodSpawn;
    public GameObject Food;

	void Start () {
        SpawnFoodRandomCount();
    }
	
	
	public void SpawnFoodRandomCount()
    {
        // The maximum is left out, so a min of 2 and a max of 5 spawn 2 to 4 items.
        spawnFoodCount = UnityEngine.Random.Range(min_FoodSpawn,max_FoodSpawn);
        for (int i = 0; i < spawnFoodCount; i++)
        {
            randomNum = UnityEngine.Random.Range(0, foodPosArray.Length);

            GameObject food = Instantiate(Food);
            food.transform.position = new Vector3(this.gameObject.transform.position.x + foodPosArray[randomNum].x, this.gameObject.transform.position.y + foodPosArray[randomNum].y, 0);
            food.transform.SetParent(this.gameObject.transform);
            // A used slot is overwritten with (100, 100), so if the same index is picked again,
            // that food lands far off instead of stacking on an earlier one.
            foodPosArray[randomNum] = new Vector2(100f, 100f);
        }
    }
}
