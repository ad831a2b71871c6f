using UnityEngine;
using System.Collections;

public class LevelClassic : MonoBehaviour {
	
	public ControlPlayerScore level;
	public AudioClip StartFruit;
	public GameObject[] coin;
	//Chức năng tạo trái cây và vị trí bom
	
	public Camera cam;
	private float maxWidth;
	
	void Start()
	{
		if (cam == null) {
			cam = Camera.main;
		}
		
		Vector3 upperCorner = new Vector3(Screen.width, Screen.height, 0.0f);
		Vector3 targetWidth = cam.ScreenToWorldPoint(upperCorner);
		// One world unit of margin from the right screen edge; the spawn range mirrors it about x
		// 0.
		maxWidth = targetWidth.x - 1;
		
		
		StartCoroutine(Spawn ());
	}
	
	IEnumerator Spawn()
	{
		// A fixed 3 second wait comes before the first item.
		yield return new WaitForSeconds(3);
		
		while(true)
		{
			int randArrayindex = Random.Range(0,coin.Length);
			
			Vector3 spawnPosition = new Vector3(Random.Range(-maxWidth,maxWidth),transform.position.y,0);
			Quaternion spawnRotation = Quaternion.identity;
			
			AudioSource.PlayClipAtPoint(StartFruit,transform.position);
			Instantiate(coin[randArrayindex],spawnPosition, spawnRotation);
			// The gap shrinks with round time: 6 to 7 s up to 45 s, down to 0.7 to 1 s past 300 s.
			// Only the band that the time is in at the spawn waits, so one wait runs per item.
			if(level.timegame <= 45f)
			{
				yield return new WaitForSeconds(Random.Range(6f,7f));
			}
			else if(level.timegame <= 90f && level.timegame > 45f)
			{
				yield return new WaitForSeconds(Random.Range(4f,5f));
			}
			else if(level.timegame <= 180f && level.timegame > 90f)
			{
				yield return new WaitForSeconds(Random.Range(2f,3f));
			}
			else if(level.timegame > 180f && level.timegame <= 300f)
			{
				yield return new WaitForSeconds(Random.Range(1f,2f));
			}
			else if(level.timegame > 300f)
			{
				yield return new WaitForSeconds(Random.Range(0.7f,1f));
			}
			
		}
	}
}
