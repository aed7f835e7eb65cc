using UnityEngine;

public class closeDibi : MonoBehaviour {

    /// <summary>
    /// True while the no-video box is shown. GameManager ignores Escape while it holds.
    /// </summary>
    public static bool isDb;

    void OnEnable()
    {
        isDb = true;
    }

    void OnDisable()
    {
        isDb = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            gameObject.SetActive(false);
        }
    }
}
