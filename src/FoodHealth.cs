/*
 * A food item tinted with the snake's color carries a random value shown as text. When a bead
 * touches it, it spawns that many beads through BeadsManager and then destroys itself and its
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodHealth : MonoBehaviour {

    BeadsManager beadsManager;
    int foodHealth;
    public int min_FoodHealth;
    public int max_FoodHealth;
    public Text foodHealthText;
    public AudioClip SnakeAddSound;

	void Awake () {
        beadsManager = GameObject.FindWithTag("BeadsManager").GetComponent<BeadsManager>();
        gameObject.GetComponent<SpriteRenderer>().color = beadsManager.thisColor;
    }

    void Start()
    {
        // The upper bound is left out: a min of 1 and a max of 6 give a value from 1 to 5.
        foodHealth = UnityEngine.Random.Range(min_FoodHealth, max_FoodHealth);
        foodHealthText.text = foodHealth.ToString();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.CompareTag("Bead"))
        {
            for (int i = 0; i < foodHealth; i++)
            {
                // The sound starts only if it is not already playing, so eating food plays one
                // sound rather than one per bead.
                if (!collision.gameObject.GetComponent<AudioSource>().isPlaying)
                {
                    collision.gameObject.GetComponent<AudioSource>().PlayOneShot(SnakeAddSound);
                }
                beadsManager.spawnSnakeBeads();
            }
            Destroy(foodHealthText);
            Destroy(gameObject);
        }
    }

}
