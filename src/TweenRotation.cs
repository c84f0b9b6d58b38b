/*
 * Spins the object about z, lowering the angle by 0.3 turns (108 degrees) per second.
 */
using UnityEngine;

public class TweenRotation : MonoBehaviour 
{
	void Start () 
	{
	}
	
	void Update () 
	{
		transform.localRotation = Quaternion.Euler(0, 0, transform.localRotation.eulerAngles.z - Time.deltaTime * 360 * 0.3f);
	}
}
