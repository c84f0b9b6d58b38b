using UnityEngine;
using GSDKUnityLib;
using UnityEngine.UI;

public class ChannelText : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// The channel name gets a fixed "1.0" suffix.
		GetComponent<Text>().text = GSDK.Instance.GSDKChannelName+"1.0";
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
