/*
 * Tracks lives, score, elapsed time and the stored best score for a round, and runs the game-over
 * and ad flow each frame. Item scripts change the shared static scorepoints, each trigger entry
 * costs one life, and Update turns these values into hidden hearts, labels and, one second after
 * game over starts, a slowed game-over screen. A second path to game over starts when
 * Time.timeScale is set to 1.002f, as OnMouseDown_bom_gameOver does.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlPlayerScore : MonoBehaviour {

	public GameObject health;
	public GameObject health1;
	public GameObject health2;
	public AudioClip Sound_gameover;
	public int HP;
	public Text scoreLabel;
	public Text timeLabel;
	public Text scoreGameOver;
	public GameObject GameOverLabel;
	/// <summary>
	/// Static, so item scripts change this total without needing a reference to the component.
	/// </summary>
	static public int scorepoints;
	bool checkScore;
	public float timegame;
	public GameObject pausse;
	
	public GameObject bong_den;
	public GameObject BG_bong_den;

	public Text txt_hightScore;
	public int scorelevel;
	public int hightScore = 10;
	float timeGameOver = 0;
	private float timegame_den;

	
	
	
	void Start () {

		AdmobHandler.admob.RequestInterstitial ();
		HP = 3;
		// checkScore is false on a new component, so Start zeroes the score left over from the
		// last round.
		if(!checkScore)
		{   
			scorepoints=0;
			checkScore=true;
		}
		health.SetActive(true);
		health1.SetActive(true);
		health2.SetActive(true);
		GameOverLabel.SetActive(false);
		
		BG_bong_den.SetActive(false);
		bong_den.SetActive(true);
		
		
		txt_hightScore.text="High Score: "+ PlayerPrefs.GetInt("DaylaScore");
		Time.timeScale = 1;
	}
	
	//Hàm trả về số điểm người chơi khi đụng trúng
	public static void AddPoint() {
		scorepoints += 5;
	}
	
	public static void UnAddPoint() {
		scorepoints -= 50;
	}
	
	public static void OneAddPoint() {
		scorepoints += 100;
	}
	
	/// <summary>
	/// Because this starts at 0, the first Update shows an ad and sets it to 2; after that each
	/// game over subtracts one, so an ad shows on every second game over.
	/// </summary>
	public static int checkADS = 0;
	void Update () {
		AdmobHandler.admob.ShowBanner ();
		if (HP <= 2)
			health2.SetActive(false);
		if (HP <= 1)
			health1.SetActive(false);
		if (HP <= 0)
			health.SetActive(false);
		
	
		if (HP <= 0 && Time.timeScale == 1) {
			
			timeGameOver += Time.deltaTime;
			pausse.SetActive(false);
			// Setting timeScale to 0.001 makes the timeScale == 1 test fail on later frames, so
			// this runs once per game over.
			if(timeGameOver >= 1){
			Time.timeScale = 0.001f;
			GameOverLabel.SetActive(true);
			
			checkScore = false;
			checkADS --;
			}
		}
		if(Time.timeScale == 1.002f){
			pausse.SetActive(false);
			timeGameOver += Time.deltaTime;
			if (timeGameOver >= 1){
			Time.timeScale = 0.001f;
			GameOverLabel.SetActive(true);
				checkScore = false;
			checkADS --;}
		}
		if (checkADS == 0) {
			AdmobHandler.admob.ShowInterstitial();
			checkADS = 2;
		}
		timegame_den += Time.deltaTime;
		
		//Đếm giây thời gian thể hiện cái bóng đèn
		if(timegame_den >=60)
		{
			BG_bong_den.SetActive(true);
			bong_den.SetActive(false);
			if(timegame_den >=90)
			{
				timegame_den = 0;
			}
			
		}
		if(timegame_den < 60)
		{
			BG_bong_den.SetActive(false);
			bong_den.SetActive(true);
		}
		timegame += Time.deltaTime;
		timeLabel.text = timegame.ToString("0");
		
		scoreLabel.text = "Score: " + scorepoints.ToString();
		scoreGameOver.text = "Score: "+scorepoints.ToString();
		ScoreOver();
		
		
		txt_hightScore.text="High Score:" + PlayerPrefs.GetInt("DaylaScore");
	}
	
	
	void ScoreOver(){
		// Writes only on a new best: with 120 stored and a score of 125, it stores 125.
		if(scorepoints > PlayerPrefs.GetInt ("DaylaScore")){
			hightScore = scorepoints;
			PlayerPrefs.SetInt("DaylaScore", hightScore);
		}
	}
	
	
	public void Back_Menu()
	{
		AdmobHandler.admob.ShowInterstitial();
		scorepoints=0;
		Application.LoadLevel("Menu");
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		HP -= 1;
	}
	
}
