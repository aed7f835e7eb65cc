/*
 * Runs the main menu and the switch into play. On enable it restores the mute state and best score
 * from PlayerPrefs, shows or hides the menu panel, and keeps the hurdle spawner off. PlayGame or
 * PlayGame_From_GameOver then swaps the music, sets the static MoveUpScript.startMoving flag and
 * activates the spawner. The "SceneName" pref is a shared screen marker that Update reads, so
 * Escape only quits or opens the rate dialog while the menu is current. Mute lives in both the
 * static isMute and the "isMute" pref, and all three music sources are muted together.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class GameManager : MonoBehaviour
{
	public GameObject menuAnim_Canvas;
	public AudioClip buttonSound;

	public GameObject MainMenu;

	public GameObject HurdleSpawner;
	public GameObject MusicOffBttn;

	public GameObject TapToStartBttn;
	public GameObject RateDialogue;

	public SnakeMovement snakeMoveScript;
	public BeadsManager beadsManager;
	public GameObject BeadsParent;
	public Text BestScoreText;

	public static bool isMute;
	public string gameid;
	public static string _SceneName = "SceneName";
	public static string GameOverScene = "GameOver";
	public static string GamePlayScene = "GamePlay";
	public static string MainMenuScene = "MainMenu";

	public AudioSource gameMusic;
	public AudioSource mainMusic;
	public AudioSource gameOverMusic;
	public GameObject NoVidoDB;
	private AudioSource audioSource;
	void OnEnable()
	{


		// Marks the menu as the current screen. Update acts on Escape only while this marker
		// equals MainMenuScene.
		PlayerPrefs.SetString(_SceneName, MainMenuScene);
		print(PlayerPrefs.GetString(_SceneName));
		// A "FromGameOver" value of 1 hides the menu panel. Any other value, including an unset
		// key that reads as 0, shows it.
		if (PlayerPrefs.GetInt("FromGameOver") == 1) {
			MainMenu.SetActive (false);
		} else {
			MainMenu.SetActive (true);
		}
		// These are two separate checks, not an else. A stored 0 unmutes all sources and shows the
		// button at full alpha. A stored 1 mutes them and dims the button to alpha 80. The static
		// isMute is set only in the muted case.
		if (PlayerPrefs.GetInt ("isMute") == 0) {
			MusicOffBttn.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
			gameMusic.mute = false;
			mainMusic.mute = false;
			gameOverMusic.mute = false;
			PlayerPrefs.SetInt ("isMute", 0);

		}
		if (PlayerPrefs.GetInt ("isMute") == 1) {
			MusicOffBttn.GetComponent<Image> ().color = new Color32 (255, 255, 255, 80);
			gameMusic.mute = true;
			mainMusic.mute = true;
			gameOverMusic.mute = true;
			PlayerPrefs.SetInt ("isMute", 1);
			isMute = true;

		}

		// Only the menu music is enabled here; starting play swaps it for gameMusic.
		mainMusic.enabled = true;
		gameMusic.enabled = false;
		BestScoreText.text = PlayerPrefs.GetInt ("BestScore").ToString();
		HurdleSpawner.SetActive(false);
	}
		
	void Start()
	{
		// GameStart stays 0 until a play method writes 1, so the intro animation plays only before
		// the first start.
		if (PlayerPrefs.GetInt("GameStart") == 0)
		{
			menuAnim_Canvas.GetComponent<Animator>().enabled = true;
		} else
		{
			menuAnim_Canvas.GetComponent<Animator>().enabled = false;
		}
		// ButtonSound depends on this cached lookup having already run.
		audioSource = gameObject.GetComponent<AudioSource>();
	}

	public void PlayGame()
	{
		// Moving the marker off the menu stops Escape from quitting during play.
		PlayerPrefs.SetString(_SceneName, GamePlayScene);

		PlayerPrefs.SetInt("GameStart", 1);
		menuAnim_Canvas.GetComponent<Animator>().enabled = false;
		gameMusic.gameObject.GetComponent<Animator>().enabled = true;
		// This static flag is read by every MoveUpScript instance, so all of them begin climbing
		// at once.
		MoveUpScript.startMoving = true;

		// Activating the spawner runs its Start, which places the opening hurdles.
		HurdleSpawner.SetActive(true);

		mainMusic.enabled = false;
		gameMusic.enabled = true;
		print("Game started with play button");




		MainMenu.SetActive(false);
		TapToStartBttn.gameObject.SetActive(false);
		PlayerPrefs.SetString(_SceneName,GamePlayScene);
	}

	/// <summary>
	/// Runs the same start sequence as PlayGame, without the log line.
	/// </summary>
	public void PlayGame_From_GameOver()
	{
		PlayerPrefs.SetInt("GameStart", 1);
		menuAnim_Canvas.GetComponent<Animator>().enabled = false;
		gameMusic.gameObject.GetComponent<Animator>().enabled = true;
		MoveUpScript.startMoving = true;

		HurdleSpawner.SetActive(true);

		mainMusic.enabled = false;
		gameMusic.enabled = true;
			PlayerPrefs.SetString(_SceneName,GamePlayScene);


		MainMenu.SetActive(false);
		TapToStartBttn.gameObject.SetActive(false);

	}

	void Update()
	{
		// Escape is ignored whenever closeDibi.isDb is set.
		if (Input.GetKeyDown(KeyCode.Escape) && !closeDibi.isDb) {

			if (PlayerPrefs.GetString (_SceneName) == MainMenuScene) {
				// Once IsRated is 1, set by either rate button, Escape on the menu quits. Until
				// then each press toggles the rate dialog.
				if (PlayerPrefs.GetInt ("IsRated") == 1) {
					Application.Quit ();
				} else {
					if (!RateDialogue.activeInHierarchy) {
						RateDialogue.SetActive (true);
					} else if (RateDialogue.activeInHierarchy) {
						RateDialogue.SetActive (false);
					}
				}
			}


		}
	}

	IEnumerator delay()
	{
			
		yield return new WaitForSeconds(0.6f);
		Time.timeScale = 0f;
	}

	public void musicOFFBttn()
	{
		// Flips the shared flag first. The second check below then sees the new value, so exactly
		// one branch runs, and the stored pref lets OnEnable restore the same state.
		isMute = !isMute;
		if (isMute)
		{
			MusicOffBttn.GetComponent<Image>().color = new Color32(255, 255, 255, 80);
			gameMusic.mute = true;
			mainMusic.mute = true;
			gameOverMusic.mute = true;
			PlayerPrefs.SetInt("isMute", 1);

		}
		if (!isMute)
		{
			MusicOffBttn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
			gameMusic.mute = false;
			mainMusic.mute = false;
			gameOverMusic.mute = false;
			PlayerPrefs.SetInt("isMute", 0);
		}




	}

	public void RateNoBttn()
	{
		// Puts time back to normal speed before hiding the dialog and quitting.
		Time.timeScale = 1f;
		RateDialogue.SetActive(false);
		Application.Quit();
	}
	public void RateYesBttn()
	{
		Time.timeScale = 1f;
		RateDialogue.SetActive(false);

		// Stops later Escape presses on the menu from opening the dialog again.
		PlayerPrefs.SetInt("IsRated", 1);
		Application.OpenURL("market://details?id="+gameid);
	}
	public void RateBttn()
	{
		PlayerPrefs.SetInt("IsRated", 1);
		Application.OpenURL("market://details?id="+gameid);
	}
	public void FbLikeBttn()
	{
		Application.OpenURL("https://www.facebook.com/LansaRia/");
	}
	void OnApplicationQuit()
	{
		// The mute choice is reset on quit, so each launch starts with sound on.
		PlayerPrefs.SetInt("isMute", 0);
	}
	public void ButtonSound(){
		// PlayOneShot layers the clip on the cached source without stopping what is already
		// playing.
		audioSource.PlayOneShot (buttonSound);
	}
	public void MoreGamesBtn(){
		Application.OpenURL ("market://search?q=pub:Duality+Studios");
	}
	public void NoDb(){
		NoVidoDB.SetActive (false);
	}
}
