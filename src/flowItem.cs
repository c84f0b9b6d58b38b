/*
 * Bobs the object up to 10 units above its start and back down at speed units per second,
 * reversing once it passes either bound.
 */
using UnityEngine;

public class flowItem : MonoBehaviour {
	
	public float speed=1f;
	
	private float yup,ydown;
	
	private bool up=true;
	
	// Use this for initialization
	void Start () {
		// Both bounds come from the world position at Start, so moving the object later does not
		// shift them.
		yup=transform.position.y+10;
		ydown=transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		if (up)
		{
			transform.position += Vector3.up*Time.deltaTime*speed;
			if ( transform.position.y> yup)
				up=false;
		}
		else
		{
			transform.position += Vector3.up*-1*Time.deltaTime*speed;
			if ( transform.position.y< ydown)
				up=true;
		}
	}
}
