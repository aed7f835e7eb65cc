using UnityEngine;

public class SnakeMovement : MonoBehaviour {

    public float min_X;
    public float max_X;

	void Update () {
        // While the button is held, the head moves sideways with the pointer, kept within
        // min_X..max_X.
        if (Input.GetMouseButton(0))
        {
            float x = Mathf.Clamp(transform.position.x + Input.GetAxis("Mouse X"), min_X, max_X);
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }
    }
}
