/*
 * Launches a large fruit upward with a random push and a random spin, and destroys it once it
 * falls 4 units below the camera. A click during normal play removes it, adds to both score totals
 * and spawns two score effects.
 */
using UnityEngine;
//Chức năng trái cây lớn
public class Fruit_lon : MonoBehaviour {
	public GameObject ScreenScore;
	public GameObject ScreenScore1;
	public AudioClip Sound_fruitDeath;
	
	private Transform cameraTransform;
	
	public float rotationObject;
	public float rotationObject1;
	public float forrightSpeed;
	public float forwardSpeed;
	public float forleftSpeed;
	
	// Use this for initialization
	void Start () {
		cameraTransform = Camera.main.transform;

		rotationObject = Random.Range(1f,500f);
		rotationObject1 = Random.Range(1f,500f);
		forwardSpeed = Random.Range(230f,260f);
		forrightSpeed = Random.Range(30f,100f);
		forleftSpeed = Random.Range(30f,100f);

		// If the fruit is more than 1 unit right of the camera it is pushed left, and if it is
		// more than 1 unit left it is pushed right; a spawn exactly 1 unit off gets no force.
		if(transform.position.x > cameraTransform.position.x + 1f)
		{
			rigidbody2D.AddForce(-Vector2.right * forrightSpeed);
			rigidbody2D.AddForce(Vector2.up * forwardSpeed);
		}
		if(transform.position.x < cameraTransform.position.x - 1f)
		{
			rigidbody2D.AddForce(Vector2.right * forrightSpeed);
			rigidbody2D.AddForce(Vector2.up * forwardSpeed);
		}
		// Inside the band both sideways pushes apply, so the net force is forrightSpeed minus
		// forleftSpeed, which is between -70 and 70.
		if(transform.position.x < cameraTransform.position.x + 1f && transform.position.x > cameraTransform.position.x - 1f)
		{
			rigidbody2D.AddForce(Vector2.right * forrightSpeed);
			rigidbody2D.AddForce(-Vector2.right * forleftSpeed);
			rigidbody2D.AddForce(Vector2.up * forwardSpeed);
		}
	}
	void Update()
	{
		// The two opposite spins combine to rotationObject minus rotationObject1 degrees per
		// second; for example, 300 and 120 give 180.
		transform.RotateAround(transform.position, Vector3.forward, rotationObject * Time.deltaTime); 
		transform.RotateAround(transform.position, -Vector3.forward, rotationObject1 * Time.deltaTime); 

		if(transform.position.y < cameraTransform.position.y - 4)
		{
			Destroy(gameObject);
		}
	}
	//Chức năng bắt sự kiện chạm đụng Fruit_lon.
	public void OnMouseDown() {
		// Clicks count only at a timeScale of exactly 1, so they are ignored during the game-over
		// slowdown.
		if (Time.timeScale == 1) {
			// Destroy takes effect at the end of the frame, so the lines below still run and use
			// this position.
			Destroy(gameObject);
			ControlPlayer.AddPoint();
			ControlPlayer.AddPoint();
			// Two calls add 10 to the ControlPlayerScore total.
			ControlPlayerScore.AddPoint();
			ControlPlayerScore.AddPoint();
			AudioSource.PlayClipAtPoint(Sound_fruitDeath,transform.position);
			Vector3 pointIns = transform.position;
			Instantiate(ScreenScore, pointIns, Quaternion.identity);
			Instantiate(ScreenScore1, pointIns, Quaternion.identity);
			
		}
	}
}
