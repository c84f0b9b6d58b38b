/*
 * Drives the start screen: Awake initializes the SDK and payment layer once per process, asks an
 * Android Java helper for storage paths to set GameManager's save location, and sets up
 * SoundManager from the Audio object. Update then waits for a confirm key to load the main scene,
 * or Escape to quit.
 */
using UnityEngine;
using System.IO;
using System;
using GSDKUnityLib;

public class StartMenu : MonoBehaviour
{
	/// <summary>
	/// The chinese text. 没用到 正确的检测方式是获取选择的语言,这个脚本知识用来检测字体显示是否完整
	/// </summary>
	public string chineseTxt;
	/// <summary>
	/// The base font. 没用到
	/// </summary>
	public Font baseFont;

	/// <summary>
	/// Static, so it survives scene reloads and keeps Awake from initializing GSDK and GSDKpay a
	/// second time.
	/// </summary>
	public static bool hasInitGsdk = false;

	void Awake()
	{
		//促发初始化
		if(!hasInitGsdk)
		{
			hasInitGsdk = true;
			GSDK.Instance.Initialize ();
			GSDKpay.GetInstance().Init();
			Debug.Log("GSDKChannelName " + GSDK.Instance.GSDKChannelName);
		}


		//通过安卓插件获取外部文件路径
		//gamemanager不会自动添加/
		try
		{
			// Any failure in the Java calls, such as when not running on Android, is swallowed and
			// leaves GameManager.persistentdatapath as it was; only the internal path is stored,
			// while the external one is just logged.
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass jc2 = new AndroidJavaClass("com.daldemex.tower.Storage");
			string externalStorageVolumePath = jc2.CallStatic<string>("GetExternalStoragePath", new object[] { currentActivity });
			string internalStorageVolumePath = jc2.CallStatic<string>("GetInternalStoragePath", new object[] { currentActivity });
			jc2.Dispose();
			currentActivity.Dispose();
			jc.Dispose();

			string externaldatapath = Path.Combine(externalStorageVolumePath, "savedata.db");
			string internaldatapath = Path.Combine(internalStorageVolumePath, "savedata.db");
			Debug.Log("通过安卓获取外gamea部路径:" + externaldatapath);
			Debug.Log("通过安卓获取内部路径:" + internaldatapath);
			GameManager.persistentdatapath = internalStorageVolumePath;
		}
		catch(Exception)
		{

		}
		

		SoundManager.GetInstance().Init(GameObject.Find("Audio").transform);
	}

	void Start()
	{
	}

	void Update()
	{
		// Any arrow key, Return, the DPAD center key or joystick button 0 starts the game.
		if (Input.GetKeyDown (KeyCode.UpArrow)
		    || Input.GetKeyDown (KeyCode.DownArrow)
		    || Input.GetKeyDown (KeyCode.LeftArrow) 
		    || Input.GetKeyDown (KeyCode.RightArrow) 
		    || Input.GetKeyDown (KeyCode.Return)
		    || Input.GetKeyDown (GameManager.DPAD_CENTER) 
		    || Input.GetKeyDown (KeyCode.JoystickButton0)) {
            Application.LoadLevel("main");
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	public void GotoMain()
	{
        Application.LoadLevel("main");
	}
}
