using UnityEngine;

public class OnMouseDown_bom_gameOver : MonoBehaviour {
	
	float time;
	
	void Start () {

	
	}
	
	//Chức năng bắt sự kiện chạm đụng bom
	void OnMouseDown()
	{
		if (Time.timeScale == 1) {
			// 1.002 tells ControlPlayerScore to start game over, and is set only from normal
			// speed.
			Time.timeScale = 1.002f;
		}
	}
}
