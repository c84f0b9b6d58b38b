using UnityEngine;

/// <summary>
/// Trigger handler is empty, so entering it currently has no effect.
/// </summary>
public class baoxiang : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D c){
	}
}
