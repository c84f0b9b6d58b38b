/*
 * Fills one leaderboard row: Init caches the row's rank, name and number texts, and Refresh writes
 * them and colors the row and its background sprite differently for the player's own entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopInfo
{
	private Transform transform;

	private Text rankText;
	private Text nameText;
	private Text numText;

	public TopInfo()
	{
	}

	public void Init(Transform t)
	{
		transform = t;

		// The rank text is optional; without it, Refresh skips colors and sprite.
		if (t.FindChild("Text"))
		{
			rankText = t.FindChild("Text").GetComponent<Text>(); 
		}
		nameText = t.FindChild("name").GetComponent<Text>(); 
		numText = t.FindChild("num").GetComponent<Text>(); 
	}

	public void Refresh(int rank, string name, int num, bool self)
	{
		int lev = num;
		// Numbers ending in 9 are shown one lower, so 29 displays as 28.
		if (lev % 10 == 9) lev--;
		// A rank of 0 leaves the previous rank text in place.
		if (rank != 0)
		{
			rankText.text = rank + ""; 
		}
		nameText.text = name;
		numText.text = lev + "";
		if (self)
		{
			if (rankText)
			{
				numText.color = nameText.color = rankText.color = new Color(1, 0.9098039f, 0.6156863f);
				transform.FindChild("Image").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/top/ui_phb_pmk1");
				
			}
		}
		else
		{
			if (rankText)
			{
				numText.color = nameText.color = rankText.color = new Color(0.95686275f, 0.7647059f, 0.105882354f);

				transform.FindChild("Image").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/top/ui_phb_pmk2");
			}
		}
	}
}
