/*
 * Fades the Text and Image on its own GameObject after waittime seconds, lowering alpha by
 * Time.deltaTime per fixed-update step, so a fade from 1 takes about one second of summed delta
 * time; with loop set, the text pulses instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TweenAlpha : MonoBehaviour 
{
	public bool loop;

	public float waittime;

	private Text text;
	private Image image;

	private bool down = true;

	void Start () 
	{
		text = GetComponent<Text>();

		image = GetComponent<Image>();

		StartCoroutine(tween());
	}
	
	void Update () 
	{
	}

	private IEnumerator tween()
	{
		yield return new WaitForSeconds(waittime);
		if (text)
		{
			// Looping never ends, so with loop on and a Text present, the Image fade below is
			// never reached.
			if (loop)
			{
				while (true)
				{
					if (down)
					{
						float newalpha = text.color.a - Time.deltaTime;
						text.color = new Color(text.color.r, text.color.g, text.color.b, newalpha);
						// Alpha may overshoot below 0 or above 1 by one step before the direction
						// flips.
						if (text.color.a <= 0)
						{
							down = false;
						}
					}
					else
					{
						float newalpha = text.color.a + Time.deltaTime;
						text.color = new Color(text.color.r, text.color.g, text.color.b, newalpha);
						if (text.color.a >= 1)
						{
							down = true;
						}
					}
					yield return new WaitForFixedUpdate();
				}
			}
			else
			{
				while (text.color.a > 0)
				{
					float newalpha = text.color.a - Time.deltaTime;
					text.color = new Color(text.color.r, text.color.g, text.color.b, newalpha);
					yield return new WaitForFixedUpdate();
				}
			}
		}

		// The image fade starts only after the text fade finishes, not alongside it.
		if (image)
		{
			while (image.color.a > 0)
			{
				float newalpha = image.color.a - Time.deltaTime;
				image.color = new Color(image.color.r, image.color.g, image.color.b, newalpha);
				yield return new WaitForFixedUpdate();
			}
		}
	}
}
