/*
 * Fades this sprite out once a Player-tagged collider stays in its trigger, and fades it in before
 * then. Alpha changes by one per second and is clamped to 0..1.
 */
using UnityEngine;
using System.Collections.Generic;

public class HideTower : MonoBehaviour {
	
	private SpriteRenderer render;
	private bool hasplayer;
	private List<SpriteRenderer> renderchildlist=new List<SpriteRenderer>();
	// Use this for initialization
	void Start () 
	{
		render=GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		float alph=render.color.a;
		if (hasplayer)
		{
			alph-=Time.deltaTime;
			if (alph<0)
				alph=0;
		}
		else
		{
			alph+=Time.deltaTime;
			if (alph>1)
				alph=1;
		}
		// RGB is forced to white each frame, so any tint set elsewhere is overwritten.
		render.color=new Color(1,1,1,alph);
	}
	
	void OnTriggerStay2D(Collider2D c)
	{
		if ((!hasplayer) && (c.tag=="Player"))
			hasplayer=true;
	}
}
