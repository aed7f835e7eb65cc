/*
 * Drives the game-over screen's extra-life countdown. On enable it shows the current and best
 * score from PlayerPrefs and starts a timer. Update counts maxTime down each frame while keeping
 * the continue button disabled and the other buttons hidden. When the count falls below zero, it
 * hides the extra-life UI, re-enables the button with the tap-to-start sprite, and starts delay,
 * which may show an interstitial ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using ChartboostSDK;
using GoogleMobileAds.Api;
public class GameOverScript : MonoBehaviour {
	public Sprite tapToStart;
	public Sprite tapToContinue;
	public GameObject UIButtons_Gameover;
		
	public Text ScoreText;
	public Text BestScoreText;
	public Text ScoreText1;
	public Text BestScoreText1;

	public GameObject oneMoreLifeBttn;

	public GameObject TapToContinuWalaButton;
	public GameObject ScoreCircle;
	public Text oneMoreLifeText;
	public float maxTime = 6f;
	private int minTime = 0;
	private bool startTimer = false;

	void OnEnable()
	{
		TapToContinuWalaButton.GetComponent<Image>().sprite = tapToContinue;
		ScoreText.text = PlayerPrefs.GetInt("Score").ToString();
		BestScoreText.text= PlayerPrefs.GetInt("BestScore").ToString();
		ScoreText1.text = PlayerPrefs.GetInt("Score").ToString();
		BestScoreText1.text = PlayerPrefs.GetInt("BestScore").ToString();
	
		startTimer = true;

	}

	void Update()
	{
		if (startTimer)
		{
			// minTime is 0, so the count runs while maxTime is at least 0. F0 rounds, so 5.6 shows
			// "6" and 0.4 shows "0".
			if (maxTime >= minTime)
			{
				oneMoreLifeText.text = maxTime.ToString("F0");
				maxTime -= Time.deltaTime;
				TapToContinuWalaButton.transform.parent.GetComponent<Button>().interactable = false;
				UIButtons_Gameover.SetActive(false);
			}
			else
			{
				StartCoroutine(delay());

				// Clearing the flag in the same frame means the ad coroutine is started only once.
				startTimer = false;
				ScoreCircle.SetActive(false);

				oneMoreLifeBttn.SetActive(false);
				TapToContinuWalaButton.transform.parent.GetComponent<Button>().interactable = true;


				TapToContinuWalaButton.GetComponent<Image>().sprite = tapToStart;
				UIButtons_Gameover.SetActive(true);
			}

		}
	}

	IEnumerator delay()
	{
		yield return new WaitForSeconds(1.7f);
		//show ads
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
	}
}
