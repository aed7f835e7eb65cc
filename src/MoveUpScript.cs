/*
 * While the shared startMoving flag is true, moves this object upward each frame at a speed that
 * grows by acceleration until it reaches finalSpeed. It also turns its first child into a
 * colliding bead.
 */
using UnityEngine;

public class MoveUpScript : MonoBehaviour {
	public static bool startMoving=false;
	public float speed = 4.5f;
	public float finalSpeed = 6f;
	public float acceleration = 0.001f;

	void Update()
	{
		if (startMoving)
		{
			if (speed < finalSpeed)
			{
				// Speed is added once per frame, so going from 4.5 to 6 at 0.001 takes 1500
				// frames.
				speed += acceleration;
			}
			else
			{
				speed = finalSpeed;
			}

			// The step is per frame, not per second: 0.081 units at a speed of 4.5, and 0.108 at
			// 6.
			gameObject.transform.position = new Vector3(transform.position.x, transform.position.y + 0.018f * speed, transform.position.z);


			//convert sibling 0 to bead
			if (gameObject.transform.childCount > 0)
			{
				// Child 0 is re-tagged every frame, so when it leaves, the next child becomes the
				// bead that hurdles respond to.
				gameObject.transform.GetChild(0).transform.tag= "Bead";
				gameObject.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("Default");

				gameObject.transform.GetChild(0).transform.GetComponent<CircleCollider2D>().isTrigger=false;
				gameObject.transform.GetChild(0).GetComponent<TailScript>().xSmooth=25;
			}
		}
	}
}
