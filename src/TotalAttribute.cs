using UnityEngine;

public class TotalAttribute {

    /// <summary>
    /// Plain data holder; not a MonoBehaviour, so Start and Update are never called by Unity.
    /// </summary>
    public long hp;
    public long maxhp;
    public long att;
    public float speed = 2;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
