using UnityEngine;

public class TailScript : MonoBehaviour {

    public Transform player;
    public bool isFirstBead;
    public float xSmooth = 20f;

	void Update () {
        // The first bead follows the head. Only x eases toward the followed bead; y rises with
        // BeadsParent.
        if (isFirstBead && player == null)
        {
            player = GameObject.FindWithTag("SnakeHead").transform;
        }
        if (player != null)
        {
            transform.position = new Vector3(Mathf.Lerp(transform.position.x, player.position.x, xSmooth * Time.deltaTime), transform.position.y, transform.position.z);
        }
    }
}
