/*
 * Gives each hurdle a random health, a skull sprite for its range and a label, and spends snake
 * beads that hit it. Each bead hit hides the bead and schedules its destruction, turns on its
 * first child, lowers health and adds one to the stored Score. At zero health the hurdle, its
 * adjacent colliders and its label are destroyed. After each hit, the first child of the object
 * tagged Player gets snakeHead as its TailScript.player, and the static BeadsManager.i drops by
 * one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using UnityEngine.Audio;

public class HurdleScript:MonoBehaviour
{
	private int HurdleHealth;
	private GameObject beadBank;
	private GameObject snakeHead;

	public Text hurdleHealth;
	public int min_HurdleHealth;
	public int max_HurdleHealth;

	//skulls sprites
	public Sprite one;
	public Sprite two;
	public Sprite three;
	public Sprite four;
	public Sprite five;
	public Sprite six;



	public GameObject[] hurdleAdjacentColliders;


	void Awake()
	{
        GetComponent<Animator>().enabled = false;

    }

	void Start()
	{
		// The integer Range excludes the max, so min 5 and max 10 give 5 to 9.
		HurdleHealth = UnityEngine.Random.Range(min_HurdleHealth, max_HurdleHealth);
		hurdleHealth.text = HurdleHealth.ToString();
		beadBank = GameObject.FindWithTag("Player");
		snakeHead = GameObject.FindWithTag("SnakeHead");
    }

	void Update()
	{
        // The sprite steps up every 7 health points, from one (7 or less) to six (above 35).
        if (HurdleHealth <= 7)
        {
            GetComponent<SpriteRenderer>().sprite = one;
        }
        else if (HurdleHealth <= 14)
        {
            GetComponent<SpriteRenderer>().sprite = two;
        }
        else if (HurdleHealth <= 21)
        {
            GetComponent<SpriteRenderer>().sprite = three;
        }
        else if (HurdleHealth <= 28)
        {
            GetComponent<SpriteRenderer>().sprite = four;
        }
        else if (HurdleHealth <= 35)
        {
            GetComponent<SpriteRenderer>().sprite = five;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = six;
        }
	}
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("Bead")) 
        {

            // The bead is hidden and stops colliding at once, then is destroyed 0.3 seconds later.
            collision.gameObject.GetComponent<SpriteRenderer>().enabled = false;
            collision.gameObject.GetComponent<CircleCollider2D>().enabled = false;
            Destroy(collision.gameObject, 0.3f);

            // Detaching removes the bead from its former parent's children, so it no longer counts
            // there.
            collision.transform.parent=null;

            collision.transform.GetChild(0).gameObject.SetActive(true);
			HurdleHealth -= 1;
			hurdleHealth.text = HurdleHealth.ToString();
			PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + 1);

			// Destroying hurdleHealth removes only the Text component, not its GameObject.
			if (HurdleHealth<=0)
            {
                for (int i = 0; i < hurdleAdjacentColliders.Length; i++)
                {
                    Destroy(hurdleAdjacentColliders[i]);
                }


                Destroy(gameObject);
                Destroy(hurdleHealth);
            }

			//decrement
			if (beadBank.transform.childCount > 0)
			{
				// Points the new first child's TailScript at the snake head in place of the spent
				// bead.
				beadBank.transform.GetChild(0).GetComponent<TailScript>().player = snakeHead.transform;
				BeadsManager.i -= 1;

			}



        }

    }
}
