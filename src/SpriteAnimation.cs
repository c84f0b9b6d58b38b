/*
 * Steps through animSprite on fixed updates, changing sprite every changepicPerFrame+1 steps, and
 * loops or destroys the object after the last sprite.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour {
	
	public Sprite[] animSprite;
	private int playindex;	
	private SpriteRenderer  render;
	private int frame;
	
	public bool loop=true;
	public int changepicPerFrame=4;
	
	// Use this for initialization
	void Start()
	{
		render=transform.GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void FixedUpdate ()
	{
		if (frame++ >=changepicPerFrame)
		{
			// Index 0 is never assigned on the first pass, so the renderer's own sprite shows
			// until the first change.
			if (++playindex>=animSprite.Length)
			{
				if (loop)
				{
					playindex=0;
				}
				else
				{
					Destroy(gameObject);
					return;
				}
			}
			render.sprite=animSprite[playindex];
			frame=0;
		}
	}
}
