using UnityEngine;

public class RacePlayerProgress : SolidProgress {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
