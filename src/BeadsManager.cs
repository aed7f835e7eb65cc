/*
 * Manages the snake's chain of beads under BeadsParent, and switches the music, dialogs and ads
 * between menu, gameplay and game over. Start picks one random color and particle material for the
 * chain and grows it from the one bead already in the scene. Update runs every frame: it shows the
 * score while the PlayerPrefs scene state is gameplay, and it runs the game-over routine when
 * BeadsParent has no children. After a continue ad, Update rebuilds the snake from the single
 * placeholder bead. Several values are shared: the static fields isDied, i and RewadedVideoDone,
 * and the PlayerPrefs keys "Score", "BestScore" and "FromGameOver". Restart and Home reload the
 * scene and set "FromGameOver", which OnEnable reads to show or hide the tap-to-start button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ChartboostSDK;

public class BeadsManager : MonoBehaviour {

    /// <summary>
    /// When true, Update waits for a mouse click, then sets MoveUpScript.startMoving and clears
    /// this flag, so the snake stays still until the player taps.
    /// </summary>
    public static bool isDied;
    public int snakeSize;
    /// <summary>
    /// Index of the BeadsParent child that the next spawned bead follows and is placed below.
    /// spawnSnakeBeads moves it up by one for each bead.
    /// </summary>
    public static int i;
    public Text scoreText;
    public Text SnakeText;
    public GameObject newBeadPrefab;
    public GameObject BeadsParent;
    public GameObject snakeHead;
    public GameObject TapToStartBttn;
    byte colorNum_Min;
    byte colorNum_Max;
    /// <summary>
    /// Vertical gap between a new bead and the bead it follows.
    /// </summary>
    public float Beads_Offset = 0.2f;
    /// <summary>
    /// Start indexes colorArray and particleMaterialArray with the same random number, so
    /// particleMaterialArray needs at least as many entries as colorArray.
    /// </summary>
    public Color32[] colorArray;
    public Material[] particleMaterialArray;
    [HideInInspector]
    public Color32 thisColor;
    Material thisMaterial;
    int randomColor;
    float[] posArray;
    public GameObject GameOverDialogue;
    public AudioSource GameOverMusic;
    public AudioSource mainMenuMusic;
    public AudioSource gamePlayMusic;
    public GameObject HurdlePos;
    public GameObject NoVideo;

    private void OnEnable() {
        AppLovin.LoadRewardedInterstitial();
        if (PlayerPrefs.GetInt("FromGameOver") == 1) {
            TapToStartBttn.SetActive(true);
        }
        else {
            TapToStartBttn.SetActive(false);
        }
        // Static fields keep their value across scene reloads, so the continue flag is cleared on
        // every enable.
        RewadedVideoDone = false;
    }

    void Start () {
        SnakeText.gameObject.SetActive(true);
        GameOverMusic.enabled = false;
        GameOverMusic.gameObject.GetComponent<Animator>().enabled = false;
        gamePlayMusic.enabled = false;
        gamePlayMusic.gameObject.GetComponent<Animator>().enabled = false;
        mainMenuMusic.enabled = true;
        mainMenuMusic.gameObject.GetComponent<Animator>().enabled = true;
        // Integer Random.Range leaves out the upper bound, so five colors give an index from 0 to
        // 4.
        randomColor = UnityEngine.Random.Range (0, colorArray.Length);
        thisColor = colorArray[randomColor];
        thisMaterial = particleMaterialArray[randomColor];
        // Child 0 is the bead already placed in the scene. The prefab is recolored too, so every
        // bead spawned later matches it.
        BeadsParent.transform.GetChild(0).transform.GetComponent<SpriteRenderer>().color = thisColor;
        BeadsParent.transform.GetChild(0).transform.GetChild(0).GetComponent<ParticleSystemRenderer>().material = thisMaterial;
        newBeadPrefab.transform.GetChild(0).GetComponent<ParticleSystemRenderer>().material = thisMaterial;
        newBeadPrefab.GetComponent<SpriteRenderer>().color = thisColor;
        isDied = false;
        SetScoreZero();
        // One bead already exists, so a snakeSize of 5 spawns 4 more beads.
        SnakeSizeInStart(snakeSize);
    }
	
    void Update () {
        if (isDied && Input.GetMouseButtonDown(0))
        {
            MoveUpScript.startMoving = true;
            isDied = false;
        }
        // The current scene state is kept as a string in PlayerPrefs under the key
        // GameManager._SceneName.
        if (PlayerPrefs.GetString(GameManager._SceneName) == GameManager.GamePlayScene)
        {
            ShowScore();
            ActiveScoreOnFrstHurdle();
        }
        else
        {
            scoreText.gameObject.SetActive(false);
        }

        // GameOverifSnakeEnds adds a bead, so this check does not fire again on the next frame.
        if (BeadsParent.transform.childCount <= 0)
        {
            GameOverifSnakeEnds();
        }

        // Set by ContinueAgainIfTapBeforeTimer after an interstitial is shown. It is handled once
        // here and then cleared.
        if (RewadedVideoDone)
        {
            PlayerPrefs.SetString(GameManager._SceneName,GameManager.GamePlayScene);
            // Restores the horizontal movement limits for gameplay.
            snakeHead.GetComponent<SnakeMovement>().min_X = -3.28f;
            snakeHead.GetComponent<SnakeMovement>().max_X = 3.28f;
            // Only the placeholder bead from game over remains, and no revive is in progress yet.
            if (BeadsParent.transform.childCount <= 1 && !isDied)
            {
                gamePlayMusic.gameObject.GetComponent<Animator>().enabled = true;
                gamePlayMusic.enabled = true;
                GameOverMusic.enabled = false;
                GameOverMusic.gameObject.GetComponent<Animator>().enabled = false;
                SnakeText.gameObject.SetActive(true);
                GameOverDialogue.SetActive(false);
                // The placeholder becomes the new head: it is tagged and marked as the first bead,
                // then three followers are spawned, making four beads in all.
                BeadsParent.transform.GetChild(0).transform.tag = "Bead";
                BeadsParent.transform.GetChild(0).GetComponent<TailScript>().isFirstBead = true;
                SnakeSizeInStart(4);
                isDied = true;
            }
            RewadedVideoDone = false;
        }        
    }

    /// <summary>
    /// Runs when no beads remain. It stops movement and spawns one placeholder bead 10 units below
    /// HurdlePos's first child, which keeps BeadsParent non-empty and gives the continue path a
    /// bead to build on. It then switches to game-over music and opens the dialog.
    /// </summary>
    public void GameOverifSnakeEnds()
    {
        PlayerPrefs.SetString(GameManager._SceneName, GameManager.GameOverScene);
        SnakeText.gameObject.SetActive(false);
        MoveUpScript.startMoving = false;
        GameObject bead = Instantiate(newBeadPrefab, new Vector3(BeadsParent.transform.position.x, HurdlePos.transform.GetChild(0).transform.position.y - 10f, 0), transform.rotation);
        bead.transform.tag = "Bead";
        bead.transform.SetParent(BeadsParent.transform);
        bead.layer = LayerMask.NameToLayer("Default");
        SnakeText.gameObject.SetActive(false);
        isDied = false;
        mainMenuMusic.enabled = false;
        mainMenuMusic.gameObject.GetComponent<Animator>().enabled = false;
        gamePlayMusic.enabled = false;
        gamePlayMusic.gameObject.GetComponent<Animator>().enabled = false;
        GameOverMusic.enabled = true;
        GameOverMusic.gameObject.GetComponent<Animator>().enabled = true;
        // Best score is replaced only when the new score is strictly greater.
        if (PlayerPrefs.GetInt("Score") > PlayerPrefs.GetInt("BestScore"))
        {
            PlayerPrefs.SetInt("BestScore", PlayerPrefs.GetInt("Score"));
        }
        GameOverDialogue.SetActive(true);
    }

    public void ActiveScoreOnFrstHurdle()
    {
        // The score text stays hidden until the first point is scored.
        if (PlayerPrefs.GetInt("Score") >= 1)
        {
            scoreText.gameObject.SetActive(true);
        }
    }

    public void SnakeSizeInStart(int snakeSize)
    {
        // A snakeSize of 1 or less spawns nothing.
        for (int i = 0; i < (snakeSize-1); i++)
        {
            spawnSnakeBeads();
        }
    }

    public void SetScoreZero()
    {
        PlayerPrefs.SetInt("Score", 0);
    }

    public void ShowScore()
    {
        scoreText.text = PlayerPrefs.GetInt("Score").ToString();
    }

    public static bool RewadedVideoDone = false;

    public void ContinueAgainIfTapBeforeTimer()
    {
        // If an interstitial is ready, it is shown and the continue is flagged for Update.
        // Otherwise a preload is requested and the NoVideo panel is shown.
        if (AppLovin.HasPreloadedInterstitial())
        {
            Debug.Log("Cb Pangay failover from Main Menu AppLovin");
            AppLovin.ShowInterstitial();
            RewadedVideoDone = true;
        }
        else
        {
            AppLovin.PreloadInterstitial();
            NoVideo.SetActive(true);
        }
    }

    public void Restart_if_TimerisOut()
    {
        PlayerPrefs.SetInt("FromGameOver",1);
        // The scene reloads only in the game-over state: one placeholder bead and no revive
        // pending.
        if (BeadsParent.transform.childCount <= 1 && !isDied)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            MoveUpScript.startMoving = false;        
        }
    }

    public void HomeBttn_GameOver()
    {
        PlayerPrefs.SetInt("FromGameOver",0);
        if (BeadsParent.transform.childCount <= 1 && !isDied)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // A "RemoveAds" value of 0 means ads are shown. A cached Chartboost interstitial is
            // tried first; otherwise the AdMob object's interstitial is shown and Chartboost
            // caches one for next time.
            if (PlayerPrefs.GetInt("RemoveAds") == 0)
            {
                if (Chartboost.hasInterstitial(CBLocation.Default))
                {
                    Chartboost.showInterstitial(CBLocation.Default);
                }
                else
                {
                    GameObject.Find("AdMob").GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();
                    Debug.Log("CB Pangay admob int MainMenu");
                    Chartboost.cacheInterstitial(CBLocation.Default);
                }
            }
            MoveUpScript.startMoving = false;
        }
    }

    public void spawnSnakeBeads()
    {
        // x comes from the last child, y from child i minus Beads_Offset, and z from this manager.
        // For example, child i at y 1.0 with an offset of 0.2 places the bead at y 0.8.
        GameObject bead = Instantiate(newBeadPrefab, new Vector3(BeadsParent.transform.GetChild(BeadsParent.transform.childCount - 1).position.x, BeadsParent.transform.GetChild(i).position.y - Beads_Offset, transform.position.z), Quaternion.identity);
        bead.transform.SetParent(BeadsParent.transform);
        // The new bead's TailScript follows child i.
        bead.GetComponent<TailScript>().player = BeadsParent.transform.GetChild(i);
        i += 1;
    }
}
