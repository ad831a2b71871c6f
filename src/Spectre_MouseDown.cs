/*
 * Launches an item with a random upward force and spin, and removes it once it is 3 units below
 * the camera. Each click during normal play adds 10 to the ControlPlayerScore total, plays a sound
 * and spawns a score effect and a PhaoHoa effect, and the item stays on screen.
 */
using UnityEngine;
//Chức năng đụng penctre hiện lên dòng chữ +10đ
public class Spectre_MouseDown : MonoBehaviour {
	
	public GameObject ScreenScore;
	public GameObject PhaoHoa;
	public AudioClip Sound_Spec;
	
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

		// Right of the camera by more than 1 unit pushes left, and left of it pushes right; the
		// upward force is 230 to 260 in both cases.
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
		// Within 1 unit both sideways pushes apply, so the net force is forrightSpeed minus
		// forleftSpeed, between -70 and 70; exactly 1 unit off gets no force.
		if(transform.position.x < cameraTransform.position.x + 1f && transform.position.x > cameraTransform.position.x - 1f)
		{
			rigidbody2D.AddForce(Vector2.right * forrightSpeed);
			rigidbody2D.AddForce(-Vector2.right * forleftSpeed);
			rigidbody2D.AddForce(Vector2.up * forwardSpeed);
		}
	}
	void Update()
	{
		transform.RotateAround(transform.position, Vector3.forward, rotationObject * Time.deltaTime); 
		// The two opposite rotations combine to the difference of the two random rates.
		transform.RotateAround(transform.position, -Vector3.forward, rotationObject1 * Time.deltaTime); 

		if(transform.position.y < cameraTransform.position.y - 3)
		{
			Destroy(gameObject);
		}
	}
	//Chức năng bắt sự kiện chạm đụng spectre
	public void OnMouseDown() {
		// The item is not destroyed on a click, so each click while it is visible adds another 10
		// and spawns another pair of effects.
		if (Time.timeScale == 1) {
			ControlPlayerScore.AddPoint();
			// Two calls add 10 in total.
			ControlPlayerScore.AddPoint();
			AudioSource.PlayClipAtPoint(Sound_Spec,transform.position);
			Vector3 pointIns = transform.position;

			Instantiate(ScreenScore, pointIns, Quaternion.identity);
			Instantiate(PhaoHoa, pointIns, Quaternion.identity);
		}
	}
}
