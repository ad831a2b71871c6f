using UnityEngine;

// The level score: items add to it, and Level_levelFruit spawns faster as it grows.
public class ControlPlayer : MonoBehaviour {

	/// <summary>
	/// Static so item scripts can add points. It outlives a scene load, hence the reset in Start.
	/// </summary>
	static public int scorepoints;
	public int scorelevel;

	void Start () {
		scorepoints = 0;
	}

	public static void AddPoint() {
		scorepoints += 5;
	}

	public static void PizzaAddPoint() {
		scorepoints += 100;
	}

	void Update () {
		scorelevel = scorepoints;
	}
}
