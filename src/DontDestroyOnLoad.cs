using UnityEngine;

/// <summary>
/// Keeps the attached object alive across scene loads; every child moves with it.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour {

    void Awake() {
        GameObject.DontDestroyOnLoad(gameObject);
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
