/*
 * Waits 5 to 10 s, then repeatedly spawns a random prefab from coin at a random x at this object's
 * height. The gap between spawns depends on bomLevel.scorelevel.
 */
using UnityEngine;
using System.Collections;

//Chức năng điều chỉnh số lượng trái cây và vị trí bom
public class Level_levelFruit : MonoBehaviour {
	
	public ControlPlayer bomLevel;
	public AudioClip StartFruit;
	public GameObject[] coin;
	
	public Camera cam;
	private float maxWidth;
	
	void Start()
	{
		if (cam == null) {
			cam = Camera.main;
		}
		
		Vector3 upperCorner = new Vector3(Screen.width, Screen.height, 0.0f);
		Vector3 targetWidth = cam.ScreenToWorldPoint(upperCorner);
		// The world x of the screen's right edge minus 0.5; spawns range from the negative of this
		// value up to it.
		maxWidth = targetWidth.x - 0.5f;
		
		
		StartCoroutine(Spawn ());
	}
	
	IEnumerator Spawn()
	{
		yield return new WaitForSeconds(Random.Range(5f,10f));
		
		while(true)
		{
			// The integer Range excludes its max, so any index of coin can be picked.
			int randArrayindex = Random.Range(0,coin.Length);
			
			Vector3 spawnPosition = new Vector3(Random.Range(-maxWidth,maxWidth),transform.position.y,0);
			Quaternion spawnRotation = Quaternion.identity;
			
			Instantiate(coin[randArrayindex],spawnPosition, spawnRotation);
			AudioSource.PlayClipAtPoint(StartFruit,transform.position);
			
			// A higher scorelevel gives shorter gaps: below 6400 the wait is 30 to 90 s, from 6400
			// it is 3 to 3.5 s, from 15100 it is 1 to 1.5 s, and from 29700 it is 0.7 to 1 s.
			if(bomLevel.scorelevel >= 0 && bomLevel.scorelevel < 6400)
			{
				yield return new WaitForSeconds(Random.Range(30f,90f));
			}
			else if(bomLevel.scorelevel >= 6400 && bomLevel.scorelevel < 15100)
			{
				yield return new WaitForSeconds(Random.Range(3f,3.5f));
			}
			else if(bomLevel.scorelevel >= 15100 && bomLevel.scorelevel < 29700)
			{
				yield return new WaitForSeconds(Random.Range(1f,1.5f));
			}
			else if(bomLevel.scorelevel >= 29700)
			{
				yield return new WaitForSeconds(Random.Range(0.7f,1f));
			}
			
		}
	}
}
