using UnityEngine;

public class Particle : MonoBehaviour {
	
	void Start()
	{
		// Layer "dien" sets the draw order of particles against sprites.
		particleSystem.renderer.sortingLayerName = "dien";
	}
	
	// Update is called once per frame
	void Update () {


	}
}
