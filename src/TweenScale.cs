/*
 * Scales the object in x and y at dis * 10 * speed units per second, where dis is to minus start;
 * for start 1, to 1.2 and speed 1 that is 2 per second. With once set it only grows until x
 * reaches to; otherwise it grows to to, shrinks back to start and then removes this component.
 */
using UnityEngine;

public class TweenScale : MonoBehaviour 
{
	public float speed = 1;

	public bool once;

	public float start;

	public float to;

	private bool top;

	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (once)
		{
			if (transform.localScale.x < to)
			{
				float dis = to - start;
				// z is always reset to 1, and growth stops only once x is at or past to, so it can
				// overshoot by one frame.
				transform.localScale = new Vector3(transform.localScale.x + dis * Time.deltaTime * 10 * speed, transform.localScale.y + dis * Time.deltaTime * 10 * speed, 1);
			}
		}
		else
		{
			float dis = to - start;
			if (!top)
			{
				transform.localScale = new Vector3(transform.localScale.x + dis * Time.deltaTime * 10 * speed, transform.localScale.y + dis * Time.deltaTime * 10 * speed, 1);
				if (transform.localScale.x >= to) 
				{
					top = true;
				}
			}
			else
			{
				transform.localScale = new Vector3(transform.localScale.x - dis * Time.deltaTime * 10 * speed, transform.localScale.y - dis * Time.deltaTime * 10 * speed, 1);
				if (transform.localScale.x <= start) 
				{
					Destroy(this);
				}
			}
		}
	}
}
