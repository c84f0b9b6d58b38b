/*
 * A single shared object that holds the game's fixed tables and the player's save, builds the
 * sideways-scrolling tower scenery, and writes account changes to a SQLite file. Init reads the
 * bundled data.db into localdata and copies savedata.db into the persistent folder if it is
 * absent. It then adds missing role, hero and rank rows, loads the save, pairs each role and hero
 * with its save row, and builds the first towers and background. ClearTower later raises towernum
 * and, on even floors, spawns the next towers. Most setters change savedata in memory first, then
 * open the save file, run one statement and close it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// localdata and savedata stay empty until Init runs, so every lookup below returns null, zero or
/// nothing before that call.
/// </summary>
public class GameManager {
	/// <summary>
	/// Set to whole seconds since startup each time ClearTower reaches a new highest floor.
	/// </summary>
	public int towertimecounting;
	public int TreeManCount;
	/// <summary>
	/// BuyHero clears this flag when any hero is bought.
	/// </summary>
	public bool checkingguide02;
	public bool guiding;
	/// <summary>
	/// Recomputed at the end of every InitTower call; ClearTower moves every tree player here.
	/// </summary>
	public Vector3 initPlayerPos;
	private static GameManager _instance;
	public static KeyCode DPAD_CENTER = (KeyCode)10;
	public LocalData localdata = new LocalData ();
	public SaveData savedata = new SaveData ();
	/// <summary>
	/// One SQLiteDB object serves both the bundled data stream and the save file; each method opens
	/// it around its own query and closes it after, so no connection stays open between calls.
	/// </summary>
	private SQLiteDB db = new SQLiteDB ();
	/// <summary>
	/// Holds only the file name until InitSaveData replaces it with the full persistent path; every
	/// later Open depends on that replacement.
	/// </summary>
	private string saveData = "savedata.db";
	/// <summary>
	/// When not empty, this replaces Application.persistentDataPath both for the save folder and in
	/// LiveDatabasePath.
	/// </summary>
	public static string persistentdatapath = string.Empty;
	/// <summary>
	/// Next key for playerList; it starts at 1 and only grows, so keys are not reused after
	/// DeletePlayer and 0 never names a soldier.
	/// </summary>
	private int initplayercount = 1;
	private int initherocount = 1;
	public Dictionary<int, Player> playerList = new Dictionary<int, Player> ();
	public Dictionary<int, Player> heroList = new Dictionary<int, Player> ();
	public List<Player> treelist = new List<Player>();
	/// <summary>
	/// Towers in the order they were built, left to right; InitTower places each new tower from the
	/// last entry and drops the first two once there are more than five.
	/// </summary>
	private List<Tower> towerList = new List<Tower> ();
	/// <summary>
	/// Ground and connector pieces from InitTower; each new piece is placed relative to the last
	/// entry.
	/// </summary>
	private List<GameObject> dimianList = new List<GameObject> ();
	/// <summary>
	/// Background pieces; each one after the first sits 721.5 units right of the one before it.
	/// </summary>
	private List<GameObject> beijinglist = new List<GameObject>();
	public List<playerAuto> playerautoList = new List<playerAuto>();
	public List<heroAuto> heroautoList = new List<heroAuto>();
	/// <summary>
	/// Highest floor reached; Init replaces it with the saved value, and only ClearTower raises it.
	/// </summary>
	public int towernum = 1;

	/// <summary>
	/// Creates the instance on the first call; the constructor loads nothing, so Init must still
	/// run once before the data is used.
	/// </summary>
	public static GameManager GetInstance(){
		if (_instance == null) {
			_instance = new GameManager ();
		}
		return _instance;
	}

	/// <summary>
	/// Walks role saves in ID order. An owned role below level 3 whose buycost the coins cover
	/// returns true. The first unowned role ends the walk with the answer for its own buycost.
	/// Example: saves [lv 3, lv 0 cost 500] with 400 coins skip the first and return false on the
	/// second.
	/// </summary>
	public bool isMoneyEnoughtoBuyplayer(){
		foreach (RoleSave rs in savedata.rolesaves) {
			Role r = GetRole (rs.id);
			if (rs.lv > 0) {
				if (rs.lv < 3 && isMoneyEnough (PayType.Coin, r.buycost)) {
					return true;
				}
			} else {
				return isMoneyEnough (PayType.Coin, r.buycost);
			}
		}
		return false;
	}

	/// <summary>
	/// Works like the soldier check but uses diamonds and a level cap of 5. The walk also stops,
	/// returning false, at the first hero whose unlocktower is above towernum, unless an earlier
	/// hero already matched.
	/// </summary>
	public bool isMoneyEnoughtoBuyhero(){
		foreach (HeroSave hs in savedata.herosaves) {
			Hero h = GetHero (hs.id);
			if (h.unlocktower > towernum) {
				break;
			}
			if (hs.lv > 0) {
				if (hs.lv < 5 && isMoneyEnough (PayType.Diamond, h.buycost)) {
					return true;
				}
			} else {
				return isMoneyEnough (PayType.Diamond, h.buycost);
			}
		}
		return false;
	}
	/// <summary>
	/// True when any equip with no save row can be paid for in its own pay type; equips that are
	/// already owned are ignored.
	/// </summary>
	public bool isMoneyEnoughtoBuyequip(){
		foreach (EquipInfo eInfo in localdata.equips) {
			EquipSave eSave = GetEquipSave (eInfo.id);
			if (null == eSave) {
				if (isMoneyEnough (eInfo.paytype, eInfo.cost)) {
					return true;
				}
			}
		}
		return false;
    }
    /// <summary>
    /// Soldiers and heroes take keys from separate counters, and the return value is the key just
    /// used: the first soldier gets 1 and the counter moves to 2. Trees go into treelist without a
    /// key and return 0, as does any other type.
    /// </summary>
    public int AddNewPlayer(Player p,PlayerType type){
		if (type == PlayerType.Soldier) {
			playerList.Add (initplayercount, p);
			initplayercount++;
			// The UI shows the live count, not the counter, so after deletions it can be lower
			// than the last key handed out.
			AccountUI.GetInstance ().RefreshPlayerCount (playerList.Count);
			return initplayercount - 1;
		} else if (type == PlayerType.Hero) {
			heroList.Add (initherocount, p);
			initherocount++;
			AccountUI.GetInstance ().RefreshHeroCount (heroList.Count);
			return initherocount - 1;
		} else if (type == PlayerType.TREE) {
            treelist.Add(p);
        }
		return 0;
	}

	/// <summary>
	/// Any type other than Soldier is treated as a hero; removing a key that is not present leaves
	/// the dictionary unchanged. Tree players are not taken out of treelist here.
	/// </summary>
	public void DeletePlayer(int id,PlayerType type){
		if (type == PlayerType.Soldier) {
			playerList.Remove (id);
			AccountUI.GetInstance ().RefreshPlayerCount (playerList.Count);
		} else{
			heroList.Remove (id);
			AccountUI.GetInstance ().RefreshHeroCount (heroList.Count);
		}
	}

	/// <summary>
	/// Local tables load before the save, because the save loader seeds rows from roles, heroes,
	/// ranks and name lists. InitTower runs before InitBeijing, so the background check reads the
	/// camera target set while the towers are built.
	/// </summary>
	public void Init(){
		InitLocalDB ();
		InitSaveData ();
		// The tower builder starts from the saved floor, so this must follow InitSaveData.
		towernum = savedata.account.towernum;
		// Roles are paired with save rows by index. This relies on both lists being read ORDER BY
		// ID, and on LoadRoleToSaveData having added a save row for every role; the hero loop
		// below relies on the same.
		for (int i = 0; i < localdata.roles.Count; i++) {
			playerAuto p = new playerAuto ();
			p.role = localdata.roles [i];
			p.rolesave = savedata.rolesaves[i];
			playerautoList.Add (p);
		}
		for (int i = 0; i < localdata.heros.Count; i++) {
			heroAuto h = new heroAuto ();
			h.hero = localdata.heros [i];
			h.herosave = savedata.herosaves[i];
			heroautoList.Add (h);
		}
		InitTower ();
		InitBeijing ();
		SkillTotal.GetInstance ().Refresh ();
	}

	/// <summary>
	/// Style depends on (towernum+1)/50, alternating every 50 floors: towernum 1 gives 0, so style
	/// 1; 49 gives 1, so style 2; 99 gives 2, so style 1. Each call adds one tower or a numbered
	/// pair, trims old towers, moves the camera and recomputes initPlayerPos.
	/// </summary>
	public void InitTower(){
		int style = 0;
		if ((towernum + 1) / 50 % 2 == 0) {
			style = 1;
		} else {
			style = 2;
		}
		// The sound is switched to match the style before anything spawns.
		SoundManager.GetInstance ().changeSound (style);
		if (style == 1) {
			Vector3 towerpos = new Vector3 (-6f, 1.6f);
			// For floors ending in 8, one tower02 is built and numbered towernum+2. Example:
			// towernum 18 builds tower 20, placed 17.5 units right of the last tower.
			if (towernum % 10 == 8) {
				towerpos = new Vector3 (-1f, 0.7f);
				GameObject tw = Resources.Load ("tower02") as GameObject;
				GameObject towerobj = GameObject.Instantiate (tw, towerpos, new Quaternion ()) as GameObject;
				if (towerList.Count > 0) {
					towerobj.transform.position = new Vector3( towerList [towerList.Count - 1].transform.position.x + 17.5f,0.7f);
				}
				Tower p = towerobj.GetComponent<Tower> ();
				p.towernum = towernum + 2;
				p.Init ();
				towerList.Add (p);
			} else {
				GameObject tw = Resources.Load ("tower") as GameObject;
				// (towernum+1)%50==1 means towernum is a multiple of 50, so this is the first
				// style-1 build after a style-2 stretch (towernum 100 gives 101/50=2, style 1). A
				// connect02 piece is placed 81.54 right of the last tower's parent.
				if ((towernum + 1) % 50 == 1 && towerList.Count > 0) {
					//add new dimian
					GameObject connect = Resources.Load ("connect02") as GameObject;
					GameObject connectobj = GameObject.Instantiate (connect, towerList[towerList.Count-1].transform.parent.position + Vector3.right*81.54f, new Quaternion ()) as GameObject;
					dimianList.Add (connectobj);

					// The first tower of the pair goes 33.36 right of the previous last tower; the
					// second goes 11.5 right of the first, which is by then the last entry.
					for (int i = 0; i < 2; i++) {
						GameObject towerobj = GameObject.Instantiate (tw, towerpos + Vector3.right *11.5f*i, new Quaternion ()) as GameObject;
						if (towerList.Count > 0) {
							if (i == 0) {
								towerobj.transform.position = new Vector3 (towerList [towerList.Count - 1].transform.position.x + 33.36f, 1.6f);
							} else {
								towerobj.transform.position = new Vector3 (towerList [towerList.Count - 1].transform.position.x + 11.5f, 1.6f);
							}
						}
						Tower p = towerobj.GetComponent<Tower> ();
						// Pairs always start on an odd number: towernum 2 gives 3 and 4, and
						// towernum 3 also gives 3 and 4.
						p.towernum = (towernum % 2 == 0)?(towernum + (i + 1)):(towernum + i);
						p.Init ();
						towerList.Add (p);
					}
				}else{
					for (int i = 0; i < 2; i++) {
						GameObject towerobj = GameObject.Instantiate (tw, towerpos + Vector3.right *11.5f*i, new Quaternion ()) as GameObject;
						if (towerList.Count > 0) {
							// The gap widens from 11.5 to 18 when towernum+i+1 ends in 1. Example:
							// towernum 10 with i=0 checks 11 and uses 18.
							if ((towernum + (i + 1))% 10 == 1) {
								towerobj.transform.position = new Vector3 (towerList [towerList.Count - 1].transform.position.x +18f, 1.6f);
							} else {
								towerobj.transform.position = new Vector3 (towerList [towerList.Count - 1].transform.position.x + 11.5f, 1.6f);
							}
						}
						Tower p = towerobj.GetComponent<Tower> ();
						p.towernum = (towernum % 2 == 0)?(towernum + (i + 1)):(towernum + i);
						p.Init ();
						towerList.Add (p);
					}
				}
			}
			//add new dimian
			GameObject dimian = Resources.Load ("dimian") as GameObject;
			towerpos = new Vector3 (0f, -4f);
			GameObject dimianobj = GameObject.Instantiate (dimian, towerpos, new Quaternion ()) as GameObject;
			if (dimianList.Count > 0) {
				dimianobj.transform.position = dimianList [dimianList.Count - 1].transform.position + Vector3.right*26.31f;
			}
			dimianList.Add (dimianobj);
		} else{
			// Style 2 uses the watertower prefabs, whose towers are children named tower01 and
			// tower02 and are found with FindChild.
			Vector3 towerpos = new Vector3 (-42.2f, -4f);
			// Entry into style 2, for example towernum 50 (51/50=1, 51%50=1). Ground pieces more
			// than 27 right of the last tower are destroyed first. Then connect01 goes at the last
			// remaining piece and a watertower 2 units right of it. If no piece remains, nothing
			// is spawned in this branch.
			if ((towernum + 1) % 50 == 1 && towerList.Count > 0) {
				//加台阶
				GameObject connect = Resources.Load( "connect01") as GameObject;
				float nextstart = towerList [towerList.Count - 1].transform.position.x;
				for (int i = dimianList.Count - 1; i >= 0; i--) {
					if (dimianList [i].transform.position.x - nextstart > 27f) {
						GameObject.Destroy (dimianList [i]);
						dimianList.RemoveAt (i);
					}
				}
				if (dimianList.Count > 0) {
					GameObject newConnect = GameObject.Instantiate (connect, dimianList [dimianList.Count - 1].transform.position, new Quaternion ()) as GameObject;
					dimianList.Add (newConnect);

					GameObject tw = Resources.Load ("watertower") as GameObject;
					GameObject newTower = GameObject.Instantiate (tw, newConnect.transform.position + Vector3.right * 2, new Quaternion ()) as GameObject;

					for (int i = 0; i < 2; i++) {
						Tower p = newTower.transform.FindChild ("tower0" + (i + 1)).GetComponent<Tower> ();
						p.towernum = (towernum % 2 == 0)?(towernum + (i + 1)):(towernum + i);
						p.Init ();
						towerList.Add (p);
					}
				}

			} else if (towernum % 10 == 8) {
				// For floors ending in 8, watertower02 brings one child tower numbered towernum+2,
				// 53.879 right of the last tower's parent.
				GameObject tw = Resources.Load ("watertower02") as GameObject;
				GameObject newTower = GameObject.Instantiate (tw, towerpos, new Quaternion ()) as GameObject;
				if (towerList.Count > 0) {
					newTower.transform.position = towerList [towerList.Count - 1].transform.parent.position + Vector3.right*53.879f;
				}
				Tower p = newTower.transform.FindChild ("tower02").GetComponent<Tower> ();
				p.towernum = towernum + 2;
				p.Init ();
				towerList.Add (p);
			} else {
				GameObject tw = Resources.Load ("watertower") as GameObject;
				GameObject newTower = GameObject.Instantiate (tw, towerpos, new Quaternion ()) as GameObject;
				if (towerList.Count > 0) {
					newTower.transform.position = towerList [towerList.Count - 1].transform.parent.position+ Vector3.right*53.879f;
				}
				// Both children are numbered by the same parity rule as the style-1 pair.
				for (int i = 0; i < 2; i++) {
					Tower p = newTower.transform.FindChild ("tower0" + (i + 1)).GetComponent<Tower> ();
					p.towernum = (towernum % 2 == 0)?(towernum + (i + 1)):(towernum + i);
					p.Init ();
					towerList.Add (p);
				}
			}
		}

		// With more than five towers, the two oldest run ClearTower and are dropped. Any soldier
		// or hero more than 4 units left of the new first tower then calls KillSelf.
		if (towerList.Count > 5) {
			towerList [0].ClearTower ();
			towerList [1].ClearTower ();
			towerList.RemoveAt (1);
			towerList.RemoveAt (0);
			foreach (KeyValuePair<int,Player> p in playerList) {
				if (p.Value.transform.position.x < towerList [0].transform.position.x - 4f) {
					p.Value.KillSelf ();
				}
			}
			foreach (KeyValuePair<int,Player> p in heroList) {
				if (p.Value.transform.position.x < towerList [0].transform.position.x - 4f) {
					p.Value.KillSelf ();
				}
			}
		}
		// The camera target is set from the x of the newest tower's child named camera, truncated
		// to an int.
		CameraManager.GetInstance ().RefreshPos ((int)towerList [towerList.Count-1].transform.FindChild ("camera").position.x, false);
		// Ground pieces more than 100 units left of the camera target are destroyed; the loop runs
		// backwards so RemoveAt does not skip entries.
		for (int i = dimianList.Count - 1; i >= 0; i--) {
			if (dimianList [i].transform.position.x < CameraManager.GetInstance ().targetpos.x - 100) {
				GameObject.Destroy (dimianList [i]);
				dimianList.RemoveAt (i);
			}
		}
        //根据当前tower生成初始位置
        if (style == 1) {
			if (towerList [towerList.Count - 1].towernum % 10 == 0) {
				initPlayerPos = new Vector3 (towerList [towerList.Count - 1].transform.position.x - 11f, -5.1f);
			} else {
				initPlayerPos = new Vector3 (towerList [towerList.Count - 2].transform.position.x - 5f, -5.1f);
			}
		} else {
			if (towerList [towerList.Count - 1].towernum % 10 == 0) {
				initPlayerPos = new Vector3 (towerList [towerList.Count - 1].transform.position.x - 16f, -3.85f);
			} else {
				initPlayerPos = new Vector3 (towerList [towerList.Count - 2].transform.position.x - 8f, -3.85f);
			}
		}
	}

    /// <summary>
    /// A new piece is added only when none exist or the newest is more than 40 left of the camera
    /// target. The first piece sits at (-6, 18.8, 250). Afterwards, pieces more than 750 left of
    /// the target are destroyed.
    /// </summary>
    private void InitBeijing(){
		if (beijinglist.Count == 0 || beijinglist[beijinglist.Count-1].transform.position.x < CameraManager.GetInstance ().targetpos.x - 40) {
			Vector3 pos = new Vector3 (-6f, 18.8f, 250f);
			GameObject prefab = Resources.Load ("beijing") as GameObject;
			if (beijinglist.Count == 0) {
				GameObject obj = GameObject.Instantiate (prefab, pos, new Quaternion()) as GameObject;
				beijinglist.Add (obj);
			} else {
				GameObject obj = GameObject.Instantiate (prefab, pos, new Quaternion()) as GameObject;
				// The spawn position passed above is overwritten here, so only the 721.5 step from
				// the previous piece counts.
				obj.transform.position = beijinglist[beijinglist.Count-1].transform.position + Vector3.right*721.5f;
				beijinglist.Add (obj);
			}

            //删除层
            for (int i = beijinglist.Count - 1; i >= 0; i--) {
				if (beijinglist [i].transform.position.x < CameraManager.GetInstance ().targetpos.x - 750) {
					GameObject.Destroy (beijinglist [i]);
					beijinglist.RemoveAt (i);
				}
			}
		}
	}

	/// <summary>
	/// num is the floor just cleared. Only a num above towernum counts as progress. Example:
	/// towernum 3 and ClearTower(4) gives towernum 4, which is even, so InitTower builds towers 5
	/// and 6 and the tree players move.
	/// </summary>
	public void ClearTower(int num){
		if (num == 50) {
			// Adding the negation of todaycoin sets it to zero, both in memory and in the save.
			AddTodayCoin (savedata.account.todaycoin*-1);
		}
		if (num > towernum) {
			towernum = num;
			if (towernum % 2 == 0) {
				InitTower ();
				foreach (Player p in treelist) {
					// Unity's overloaded null check also skips players whose objects were
					// destroyed.
					if (p && p.transform) {
						p.transform.position = initPlayerPos;
						// After the move, local x gains a random 1 to 2 and local z is set to
						// -0.2, so tree players do not stack exactly on one point.
						p.transform.localPosition = new Vector3(p.transform.localPosition.x+UnityEngine.Random.Range(1f,2f),p.transform.localPosition.y,-0.2f);
						p.ResetPos ();
					}
				}
			}
			InitBeijing ();
			// The new floor is saved before the timestamp is taken; the background check runs on
			// every advance, odd floors included.
			UpdateTowerNum (towernum);
			towertimecounting = (int)Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Loads the prefab at the Resources path and returns the sprite of its Image component. A
	/// missing resource gives null, and the GetComponent call then throws.
	/// </summary>
	public Sprite GetSprite(string url){
		return ((GameObject)Resources.Load (url)).GetComponent<UnityEngine.UI.Image> ().sprite;
	}

	/// <summary>
	/// Returns a resource name for Coin and Diamond, and an empty string for any other pay type.
	/// </summary>
	public string GetPayTypeSprite(PayType type){
		switch (type) {
		case PayType.Coin:
			return	"ui_zjm_jb";
		case PayType.Diamond:
			return "ui_zjm_zs";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Concatenating with an empty string gives the plain decimal text of num.
	/// </summary>
	public string GetChsNum(int num){
		return num + string.Empty;
	}

	/// <summary>
	/// Returns the first equip whose targetHero equals id; id 0 matches the ordinary equips that
	/// GetNormalEquipCount counts.
	/// </summary>
	public EquipInfo GetHeroEquip(int id){
		foreach (EquipInfo e in localdata.equips) {
			if (e.targetHero == id) {
				return e;
			}
		}
		return null;
	}

	/// <summary>
	/// The cap is 800 up to floor 50, then ten per floor, capped at 10000. Example: 51 gives 510,
	/// 120 gives 1200, and 1000 or more gives 10000.
	/// </summary>
	public int GetTodayMaxCoin(){
		if (towernum <= 50) {
			return 800;
		}
		if(towernum*10 >= 10000){
			return 10000;
		}
		return towernum*10;
	}

	/// <summary>
	/// The integer Random.Range excludes its upper bound, so any index in each list can be picked.
	/// Both name lists must be non-empty.
	/// </summary>
	public string randomName(){
		string s1 = localdata.namelist01[UnityEngine.Random.Range(0,localdata.namelist01.Count)];
		string s2 =localdata.namelist02[UnityEngine.Random.Range(0,localdata.namelist02.Count)];
		return s1+s2;
	}
		
	/// <summary>
	/// 获取该塔层三个楼层的怪物数量，每10层的三个楼层数量相同
	/// </summary>
	/// <returns>三个楼层的怪物数量.</returns>
	/// <param name="towernum">Towernum.</param>
	public int[] GetTowerFloorCount(int towernum){
		// On floors that are multiples of ten, all three counts equal Range(4,6), which is 4 or 5,
		// plus (towernum-1)/50. Example: 110 gives 4 or 5 plus 2, so 6 or 7.
		int[] i = new int[3];
		if (towernum % 10 == 0) {
			int num = UnityEngine.Random.Range (4, 6)+(towernum - 1) / 50;
			i [0] = i [1] = i [2] = num;
			return i;
		}
		// Takes the first rule whose targetnum is at least towernum, or the last rule if none is.
		// Even floors use the floor4 to floor6 ranges and odd floors floor1 to floor3; the +1
		// makes each max inclusive. An empty rule table returns three zeros.
		for (int index = 0; index < localdata.towerrules.Count; index++) {
			if (towernum <= localdata.towerrules [index].targetnum || index == localdata.towerrules.Count - 1) {
				if (towernum % 2 == 0) {
					i [0] = UnityEngine.Random.Range (localdata.towerrules [index].floor4numx1, localdata.towerrules [index].floor4numx2 + 1);
					i [1] = UnityEngine.Random.Range (localdata.towerrules [index].floor5numx1, localdata.towerrules [index].floor5numx2 + 1);
					i [2] =  UnityEngine.Random.Range (localdata.towerrules [index].floor6numx1, localdata.towerrules [index].floor6numx2 + 1);
				} else {
					i [0] = UnityEngine.Random.Range (localdata.towerrules [index].floor1numx1, localdata.towerrules [index].floor1numx2 + 1);
					i [1] = UnityEngine.Random.Range (localdata.towerrules [index].floor2numx1, localdata.towerrules [index].floor2numx2 + 1);
					i [2] =  UnityEngine.Random.Range (localdata.towerrules [index].floor3numx1, localdata.towerrules [index].floor3numx2 + 1);
				}
				return i;
			}
		}
		return i;
    }

    //根据层数返回TowerRule
	public TowerRule GetTowerRule(int towernum){
		for (int index = 0; index < localdata.towerrules.Count; index++) {
			if (towernum <= localdata.towerrules [index].targetnum  || index == localdata.towerrules.Count - 1){
				return localdata.towerrules [index];
			}
		}
		return null;
	}

	/// <summary>
	/// Like the Get lookups below it, this is a linear scan that returns the first match by id, or
	/// null.
	/// </summary>
	public EquipInfo GetEquip(int id){
		foreach (EquipInfo e in localdata.equips) {
			if (e.id == id) {
				return e;
			}
		}
		return null;
	}
	public EquipSave GetEquipSave(int id){
		foreach (EquipSave e in savedata.equipsaves) {
			if (e.id == id) {
				return e;
			}
		}
		return null;
	}
	public Hero GetHero(int id){
		foreach (Hero h in localdata.heros) {
			if (h.id == id) {
				return h;
			}
		}
		return null;
	}

	public Role GetRole(int id){
		foreach (Role r in localdata.roles) {
			if (r.id == id) {
				return r;
			}
		}
		return null;
	}

	public RoleSave GetRoleSave(int id){
		foreach (RoleSave r in savedata.rolesaves) {
			if (r.id == id) {
				return r;
			}
		}
		return null;
	}

	public HeroSave GetHeroSave(int id){
		foreach (HeroSave h in savedata.herosaves) {
			if (h.id == id) {
				return h;
			}
		}
		return null;
	}

	public MonsterInfo GetMonsterInfo(int id){
		foreach (MonsterInfo m in localdata.monsters) {
			if (m.id == id) {
				return m;
			}
		}
		return null;
	}

    /// <summary>
    /// The tower id runs 1 to 10, changing every ten floors and repeating every hundred. Example: 1
    /// to 10 give 1, 11 gives 2, 95 gives 10, and 101 gives 1 again.
    /// </summary>
    public TowerInfo GetTowerInfo(int towernum)
    {
        int towerid = ((towernum-1) / 10)%10 + 1;
        for (int i = 0; i < localdata.towers.Count; i++)
        {
            if (localdata.towers[i].id == towerid)
            {
                return localdata.towers[i];
            }
        }
        return null;
    }
	/// <summary>
	/// 检查该名字是不是屏蔽词。
	/// </summary>
	/// <returns><c>true</c>, if name ok was ised, <c>false</c> otherwise.</returns>
	/// <param name="s">S.</param>
	public bool IsNameOK(string s){
		for (int i = 0; i < localdata.wrongnamelist.Count; i++) {
			if (localdata.wrongnamelist [i] == s) {
				return false;
			}
		}
		return true;
	}

    /// <summary>
    /// 刷新AI排名，距上次刷新达到30层时执行。
    /// </summary>
    public void RefreshAI(){
		// Runs only after at least 30 floors since the last refresh. Each rank entry gains gap/6*5
		// in integer steps. Example: a gap of 37 gives 6*5 = 30.
		if (towernum - savedata.account.lastairefresh >= 30) {
			int value = (towernum - savedata.account.lastairefresh) / 6 * 5;
			// Every entry rises by the same value, in memory as in the save.
			for (int i = 0; i < savedata.ranksaves.Count; i++) {
				savedata.ranksaves [i].num += value;
			}
			// The SQL adds the same value to every Rank row, matching the loop above.
			db.Open (saveData);
			SQLiteQuery q = new SQLiteQuery (db, "UPDATE Rank Set Num=Num+(?)");
			q.Bind (value);
			q.Step ();
			q.Release ();
			db.Close ();

			// The mark is rounded down to a multiple of 6 (towernum 67 stores 66), so the leftover
			// floors count toward the next gap.
			SetAiRefresh (towernum - towernum % 6);
			Debug.Log ("刷新竞技场排名成功");
		}
	}
    /// <summary>
    /// 获取玩家名次附近的排名列表。
    /// </summary>
    /// <returns>The player random list.</returns>
    /// <param name="rank">Rank.</param>
    public List<RankSave> getPlayerRankList(int rank){
		List<RankSave> list = new List<RankSave> ();
		int fill = 9;
		int c = 4;
		// Near the top there are fewer entries above, so more are taken from below: rank 3 takes
		// seven below and two above.
		if (rank <= 5) {
			c = 10 - rank;
		}

		for (int i = 0; i < c; i++) {
			if (rank - 1 + i < savedata.ranksaves.Count) {
				RankSave r1 = new RankSave ();
				RankSave r2 = savedata.ranksaves [rank - 1 + i];
				r1.id = r2.id + 1;
				r1.name = r2.name;
				r1.num = r2.num;
				list.Add (r1);
				fill--;
			} else {
				break;
			}
		}
		list.Reverse ();
		RankSave r = new RankSave ();
		r.id = rank;
		r.num = towernum;
		r.name = savedata.account.nickname;

		list.Add (r);
		for (int i = 0; i < fill; i++) {
			// Entries above the player are added as the stored objects themselves, keeping their
			// own ids.
			list.Add (savedata.ranksaves [rank - 1 - i - 1]);
		}
		return list;
	}

	/// <summary>
	/// The rank is one more than the index of the first entry whose num is below towernum. Example:
	/// nums [120, 90, 60] with towernum 95 give rank 2. The best rank is saved when it improves or
	/// is still 0. If no entry is beaten, Count+1 is returned and nothing is saved.
	/// </summary>
	public int getPlayerTopNum(){
		for (int i = 0; i < savedata.ranksaves.Count; i++) {
			if (towernum > savedata.ranksaves[i].num) {
				if (i + 1 < savedata.account.toprank || savedata.account.toprank == 0) {
					SetTopRank (i + 1);
				}
				return i + 1;
			}
		}
		return savedata.ranksaves.Count + 1;
	}
	//角色的最大速度、血量、攻击
	public TotalAttribute GetTopPlayerAttribute(){
		TotalAttribute ta = new TotalAttribute ();
		ta.speed = 0;
		foreach (RoleSave rs in savedata.rolesaves) {
			if (rs.lv > 0) {
				Role r = GetRole (rs.id );
				float speed = SkillTotal.GetInstance().GetFinalSpeed (r.basespeed,  PlayerType.Soldier);
				long hp = SkillTotal.GetInstance().GetFinalHP(r.basehp * r.lvupvalue * rs.lv, PlayerType.Soldier, rs.id);
				long att = SkillTotal.GetInstance().GetFinalAtt((long)(r.baseatt * r.lvupvalue * rs.lv),PlayerType.Soldier, rs.id);
				if (ta.speed < speed) {
					ta.speed = speed;
				}
				if (ta.hp < hp) {
					ta.hp = hp;
				}
				if (ta.att < att) {
					ta.att = att;
				}
			}
		}
		return ta;
	}
	//英雄的最大速度、血量、攻击
	public TotalAttribute GetTopHeroAttribute(){
		TotalAttribute ta = new TotalAttribute ();
		ta.speed = 0;

		foreach (HeroSave rs in savedata.herosaves) {
			if (rs.lv > 0) {
				Hero h = GetHero (rs.id);
				float superbornvalue = SkillTotal.GetInstance ().GetSuperBornValue (h.id);
				float speed = SkillTotal.GetInstance().GetFinalSpeed(h.basespeed * superbornvalue, PlayerType.Hero);
				// ta.maxhp is written for every owned hero, so it ends holding the last owned
				// hero's hp in save order rather than the maximum.
				long hp = ta.maxhp = SkillTotal.GetInstance().GetFinalHP(h.basehp * h.lvupvalue * rs.lv * superbornvalue,PlayerType.Hero,rs.id);
				long att = SkillTotal.GetInstance().GetFinalAtt((long)(h.baseatt * h.lvupvalue * rs.lv * superbornvalue),PlayerType.Hero,rs.id);
				if (ta.speed < speed) {
					ta.speed = speed;
				}
				if (ta.hp < hp) {
					ta.hp = hp;
				}
				if (ta.att < att) {
					ta.att = att;
				}
			}
		}
		return ta;
	}
	//是普通装备的激活数量
	public int GetNormalEquipCount(){
		int count = 0;
		foreach (EquipSave es in savedata.equipsaves) {
			EquipInfo info = GetEquip (es.id);
			if (es.lv > 0 && info.targetHero == 0) {
				count++;
			}
		}
		return count;
	}
    //超级装备的激活数量
	public int GetSuperCount(){
		int count = 0;
		foreach (EquipSave es in savedata.equipsaves) {
			EquipInfo info = GetEquip (es.id);
			if (es.lv > 0 && info.targetHero != 0) {
				count++;
			}
		}
		return count;
	}



	public void SetAiRefresh(int tower){
		savedata.account.lastairefresh = tower;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set LastAIRefresh=(?)");
		q.Bind (tower);
		q.Step ();
		q.Release ();
		db.Close ();
	}
	/// <summary>
	/// Determines whether this instance is money enough to buy the specified type value.
	/// </summary>
	/// <returns><c>true</c> if this instance is money enough the specified type value; otherwise, <c>false</c>.</returns>
	/// <param name="type">Type.</param>
	/// <param name="value">Value.</param>
	public bool isMoneyEnough(PayType type, int value){
		if (type == PayType.Coin) {
			return savedata.account.coin >= value;
		} else if (type == PayType.Diamond) {
			return savedata.account.diamond >= value;
		}
		return false;
	}

	/// <summary>
	/// Stores the current time as text in the current culture's format and resets today's coin.
	/// TotalDay is increased only in the database, not in savedata.account.
	/// </summary>
	public void UpdateLoginTime(){
		savedata.account.logindate = DateTime.Now.ToString ();
		savedata.account.todaycoin = 0;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set LoginDate=(?),TotalDay=TotalDay+1,TodayCoin=0");
		q.Bind (savedata.account.logindate);
		q.Step ();
		q.Release ();
		db.Close ();
	}

	/// <summary>
	/// count may be negative; ClearTower passes the negation of the total to reset it.
	/// </summary>
	public void AddTodayCoin(int count){
		savedata.account.todaycoin += count;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set TodayCoin=(?)");
		q.Bind (savedata.account.todaycoin);
		q.Step ();
		q.Release ();
		db.Close ();
	}

	/// <summary>
	/// 在玩家挑战了新的一层时被调用，更新玩家快照记录跟新当前挑战的一层的下标
	/// </summary>
	/// <param name="num">Towernum.</param>
	private void UpdateTowerNum(int num){
		savedata.account.towernum = num;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set TowerNum=(?)");
		q.Bind (num);
		q.Step ();
		q.Release ();
		db.Close ();
	}
	/// <summary>
	/// 记录购买装备功能
	/// </summary>
	/// <returns>The equip.</returns>
	/// <param name="id">Identifier.</param>
	public EquipSave BuyEquip(int id){
		EquipSave es = new EquipSave ();
		es.id = id;
		es.lv = 1;
		savedata.equipsaves.Add (es);
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "INSERT INTO EquipSave(ID,Lv)VALUES(?,1)");
		q.Bind (id);
		q.Step ();
		q.Release ();
		db.Close ();
		return es;
	}

	/// <summary>
	/// 获取下一个未购买的角色ID
	/// </summary>
	/// <returns>The next player.</returns>
	public int getNextPlayerID(){
		foreach (RoleSave rs in savedata.rolesaves) {
			if (rs.lv == 0) {
				return rs.id;
			}
		}
		return 0;
	}
	/// <summary>
	///  获取可购买的英雄ID，没有则返回已拥有的英雄ID，都没有则返回1
	/// </summary>
	/// <returns>The next hero.</returns>
	public int getNextHeroID(){
		for (int i = savedata.herosaves.Count-1 ; i >= 0; i--) {
			Hero h = GetHero (savedata.herosaves [i].id);
			if (savedata.herosaves [i].lv == 0 && savedata.account.towernum >= h.unlocktower) {	
				return savedata.herosaves [i].id;
			}
		}
		for (int i = savedata.herosaves.Count-1 ; i >= 0; i--) {
			if (savedata.herosaves [i].lv > 0) {		
				return savedata.herosaves [i].id;
			}
		}
		return 1;
	}
	/// <summary>
	///  获取可购买的英雄ID，没有则返回0
	/// </summary>
	/// <returns>The next buy hero I.</returns>
	public int getNextBuyHeroID(){
		for (int i = savedata.herosaves.Count-1 ; i >= 0; i--) {
			Hero h = GetHero (savedata.herosaves [i].id);
			if (savedata.herosaves [i].lv == 0 && savedata.account.towernum >= h.unlocktower) {	
				return savedata.herosaves [i].id;
			}
		}
		return 0;
	}
	/// <summary>
	/// 改名后相关记录操作功能
	/// </summary>
	/// <param name="n">N.</param>
	public void SetNickName(string n){
		savedata.account.nickname = n;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set NickName=(?)");
		q.Bind (n);
		q.Step ();
		q.Release ();
		db.Close ();
	}

	/// <summary>
	/// Writes the in-memory coin total, which AddCoin does not save. On any exception the database
	/// is closed and the error is dropped.
	/// </summary>
	public void SaveCoin(){
		try {
			db.Open (saveData);
			SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set Coin=(?)");
			q.Bind (savedata.account.coin);
			q.Step ();
			q.Release ();
			db.Close ();
		} catch (System.Exception) {
			db.Close ();
		}
	}

	/// <summary>
	/// 有玩家杀死树人时记录玩家杀死计数。
	/// </summary>
	public void AddTreeCount(){
		savedata.account.treecount++;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set TreeCount=(?)");
		q.Bind (savedata.account.treecount);
		q.Step ();
		q.Release ();
		db.Close ();
	}

	/// <summary>
	/// 最高名次相关记录更新。
	/// </summary>
	/// <param name="rank">Rank.</param>
	public void SetTopRank(int rank){
		savedata.account.toprank = rank;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set TopRank=(?)");
		q.Bind (savedata.account.toprank);
		q.Step ();
		q.Release ();
		db.Close ();
	}

	/// <summary>
	/// 玩家杀怪计数结合记录
	/// </summary>
	public void AddKillMonster(){
		savedata.account.killmonster++;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set KillMonster=(?)");
		q.Bind (savedata.account.killmonster);
		q.Step ();
		q.Release ();
		db.Close ();
	}
    /// <summary>
    /// 设置引导教学进度
    /// </summary>
    /// <param name="count"></param>
	public void SetGuide(int count){
		savedata.account.guide = count;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set Guide=(?)");
		q.Bind (savedata.account.guide);
		q.Step ();
		q.Release ();
		db.Close ();
	}

	/// <summary>
	/// Changes coin only in memory; SaveCoin writes it. Open shop and equip panels are refreshed
	/// only when their transform exists and is active.
	/// </summary>
	public void AddCoin(int count){
		savedata.account.coin += count;
		AccountUI.GetInstance ().Refresh ();
		if (BuyPlayer01.GetInstance ().transform && BuyPlayer01.GetInstance ().transform.gameObject.activeSelf) {
			BuyPlayer01.GetInstance ().RefreshAll ();
		} 
		if (EquipUI.GetInstance ().transform && EquipUI.GetInstance ().transform.gameObject.activeSelf) {
			EquipUI.GetInstance ().RefreshAll ();
		}
	}
	/// <summary>
	/// 花费金币
	/// </summary>
	/// <param name="count">Count.</param>
	public void MinusCoin(int count){
		savedata.account.coin -= count;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set Coin=(?)");
		q.Bind (savedata.account.coin);
		q.Step ();
		q.Release ();
		db.Close ();
		AccountUI.GetInstance ().Refresh ();
	}

	/// <summary>
	/// Unlike AddCoin, diamonds are saved straight away before the UI refreshes.
	/// </summary>
	public void AddDiamond(int count){
		savedata.account.diamond += count;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set Diamond=(?)");
		q.Bind (savedata.account.diamond);
		q.Step ();
		q.Release ();
		db.Close ();
		AccountUI.GetInstance ().Refresh ();

		if (BuyPlayer02.GetInstance ().transform && BuyPlayer02.GetInstance ().transform.gameObject.activeSelf) {
			BuyPlayer02.GetInstance ().RefreshAll ();
		} 
		if (EquipUI.GetInstance ().transform && EquipUI.GetInstance ().transform.gameObject.activeSelf) {
			EquipUI.GetInstance ().RefreshAll ();
		}
	}

	public void MinusDiamond(int count){
		savedata.account.diamond -= count;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account Set Diamond=(?)");
		q.Bind (savedata.account.diamond);
		q.Step ();
		q.Release ();
		db.Close ();
		AccountUI.GetInstance ().Refresh ();
	}

    /// <summary>
    /// 购买玩家，lv从0到1升级
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void BuyPlayer(int id){
		for (int i = 0; i < savedata.rolesaves.Count; i++) {
			if (savedata.rolesaves [i].id == id) {
				savedata.rolesaves [i].lv = 1;
				db.Open (saveData);
				SQLiteQuery q = new SQLiteQuery (db, "UPDATE RoleSave Set Lv=(?) WHERE ID =(?)");
				q.Bind (savedata.rolesaves [i].lv);
				q.Bind (id);
				q.Step ();
				q.Release ();
				db.Close ();
				break;
			}
		}
	}
	/// <summary>
	/// 升级玩家Lv升级到1-3
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void UpdatePlayer(int id){
		for (int i = 0; i < savedata.rolesaves.Count; i++) {
			if (savedata.rolesaves [i].id == id) {
				savedata.rolesaves [i].lv+=1;
				db.Open (saveData);
				SQLiteQuery q = new SQLiteQuery (db, "UPDATE RoleSave Set Lv=(?) WHERE ID =(?)");
				q.Bind (savedata.rolesaves [i].lv);
				q.Bind (id);
				q.Step ();
				q.Release ();
				db.Close ();
				break;
			}
		}
	}
	/// <summary>
	/// 购买英雄，lv从0-1
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void BuyHero(int id){
		for (int i = 0; i < savedata.herosaves.Count; i++) {
			if (savedata.herosaves [i].id == id) {
				if (checkingguide02) {
					checkingguide02 = false;
				}
				savedata.herosaves [i].lv = 1;
				db.Open (saveData);
				SQLiteQuery q = new SQLiteQuery (db, "UPDATE HeroSave Set Lv=(?) WHERE ID =(?)");
				q.Bind (savedata.herosaves [i].lv);
				q.Bind (id);
				q.Step ();
				q.Release ();
				db.Close ();
				break;
			}
		}
	}
    /// <summary>
    /// 升级英雄 lv到1-5
    /// </summary>
    /// <param name="id">Identifier.</param>
	public void UpdateHero(int id){
		// Adds one level with no cap here; isMoneyEnoughtoBuyhero stops offering upgrades at level
		// 5.
		for (int i = 0; i < savedata.herosaves.Count; i++) {
			if (savedata.herosaves [i].id == id) {
				savedata.herosaves [i].lv+=1;
				db.Open (saveData);
				SQLiteQuery q = new SQLiteQuery (db, "UPDATE HeroSave Set Lv=(?) WHERE ID =(?)");
				q.Bind (savedata.herosaves [i].lv);
				q.Bind (id);
				q.Step ();
				q.Release ();
				db.Close ();
				break;
			}
		}
	}
    /// <summary>
    /// 英雄解锁 unlock 置为1
    /// </summary>
    /// <param name="id"></param>
	public void UnlockHero(int id){
		// Sets unlock to 1 in memory and UnLock to 1 in the file for the first matching hero.
		for (int i = 0; i < savedata.herosaves.Count; i++) {
			if (savedata.herosaves [i].id == id) {
				savedata.herosaves [i].unlock = 1;
				db.Open (saveData);
				SQLiteQuery q = new SQLiteQuery (db, "UPDATE HeroSave Set UnLock=1 WHERE ID =(?)");
				q.Bind (id);
				q.Step ();
				q.Release ();
				db.Close ();
				break;
			}
		}
	}

    /// <summary>
    /// 订单 以及充值时候的 相关处理函数
    /// </summary>
    /// <param name="info"></param>
    public void InsertPayStr(paystrInfo info){
		// An order id already held in memory is ignored. New rows go to the file with Count 0,
		// while the in-memory entry keeps the count it was given. Errors are only logged.
		try{
			foreach( paystrInfo i in savedata.paystrList){
				if(i.orderid == info.orderid){
					return;
				}
			}		
			savedata.paystrList.Add(info);
			db.Open (saveData);
			SQLiteQuery q = new SQLiteQuery (db, "INSERT INTO PayStrList(OrderIDStr,PropID,Count)  VALUES(?,?,0)");
			q.Bind(info.orderid);
			q.Bind(info.propid);
			q.Step ();
			q.Release ();
			db.Close ();
		}catch(Exception e){
			Debug.Log(e.Message);
		}

	}


	/// <summary>
	/// Removes only the first matching entry, and deletes from the file only when it was found in
	/// memory.
	/// </summary>
	public void DeletePayStr(string order){
		bool hasPropID = false;
		for(int i = 0; i < savedata.paystrList.Count; i++){
			if(savedata.paystrList[i].orderid == order){
				savedata.paystrList.RemoveAt(i);
				hasPropID = true;
				break;
			}
		}
		if(false == hasPropID){
			return;
		}
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "DELETE FROM PayStrList WHERE OrderIDStr=(?)");
		q.Bind(order);
		q.Step ();
		q.Release ();
		db.Close ();
	}
	/// <summary>
	/// Replaces the entry with a copy whose hasSendMessage is set; this is kept in memory only.
	/// </summary>
	public void UpdatePayStatus(string order, bool send){
		for(int i = 0; i < savedata.paystrList.Count; i++){
			if(savedata.paystrList[i].orderid == order){
				Debug.Log("修改验证订单状态找到");
				paystrInfo pts = new paystrInfo();
				pts.orderid=order;
				pts.propid=savedata.paystrList[i].propid;
				pts.count = savedata.paystrList[i].count;
				pts.hasSendMessage = send;
				savedata.paystrList.RemoveAt(i);
				savedata.paystrList.Insert(i,pts);
				break;
			}
		}
	}
	/// <summary>
	/// Adds count to an order's tries. An unknown order leaves data fresh, and the propid check
	/// returns early. Past 2 the entry's count becomes 100 and its file row is deleted; otherwise
	/// both are increased. Example: 1+1 stores 2, and one more gives 100 with the row deleted.
	/// </summary>
	public void UpdatePayStr(string order, int count){
		paystrInfo data = new paystrInfo ();
		foreach( paystrInfo pts in savedata.paystrList){
			if(pts.orderid == order){
				data = pts;
				break;
			}
		}
		if(data.propid == string.Empty){
			return;
		}
		
		if(data.count+count > 2){
			for(int i = 0; i < savedata.paystrList.Count; i++){
				if(savedata.paystrList[i].orderid == data.orderid){
					// The replacement entry keeps orderid and propid but not hasSendMessage.
					paystrInfo pts = new paystrInfo();
					pts.orderid=data.orderid;
					pts.propid=data.propid;
					pts.count = 100;
					savedata.paystrList.RemoveAt(i);
					savedata.paystrList.Insert(i,pts);
					break;
				}
			}
			db.Open (saveData);
			SQLiteQuery q = new SQLiteQuery (db, "DELETE FROM PayStrList WHERE OrderIDStr=(?)");
			q.Bind(data.orderid);
			q.Step ();
			q.Release ();
			db.Close ();
		}else{
			for(int i = 0; i < savedata.paystrList.Count; i++){
				if(savedata.paystrList[i].orderid == data.orderid){
					paystrInfo pts = new paystrInfo();
					pts.orderid=data.orderid;
					pts.propid=data.propid;
					pts.count = data.count+count;
					savedata.paystrList.RemoveAt(i);
					savedata.paystrList.Insert(i,pts);
					break;
				}
			}
			db.Open (saveData);
			SQLiteQuery q = new SQLiteQuery (db, "UPDATE PayStrList SET Count=(?) WHERE OrderIDStr=(?)");
			q.Bind(data.count+count);
			q.Bind(data.orderid);
			q.Step ();
			q.Release ();
			db.Close ();
		}
		return;
	}
	/// <summary>
	/// Stored in the single Account row, as with the other account setters.
	/// </summary>
	public void SetUID(string uid){
		savedata.account.UID = uid;
		db.Open (saveData);
		SQLiteQuery q = new SQLiteQuery (db, "UPDATE Account SET UID=(?)");
		q.Bind (uid);
		q.Step ();
		q.Release ();
		db.Close ();
    }
    #region 数据库相关
    /// <summary>
    /// The bundled table file is opened from a memory stream rather than from disk. If no bytes are
    /// read, nothing loads. If opening fails, the error is logged and LoadDBInfo still runs.
    /// </summary>
    public void InitLocalDB(){
		string dbname = "data.db";
		byte[] readdata = DatabaseData (dbname);
		dbname = LiveDatabasePath (dbname);
		if (null != readdata) {
            try {
                MemoryStream s = new MemoryStream();
                s.Write(readdata, 0, readdata.Length);//READ
                db.OpenStream("stream2", s);
            } catch (Exception e) {
                Debug.Log(e.Message);
            }
            LoadDBInfo();
        }

	}
    /// <summary>
    /// 依靠db（）读取出各种信息的函数
    /// </summary>
	public void LoadDBInfo(){
		//read
		SQLiteQuery r01 = new SQLiteQuery (db, "SELECT * FROM Role "+" ORDER BY ID");
		// Role and Hero are read ORDER BY ID, which the index pairing in Init relies on.
		while (r01.Step()) {
			Role role = new Role ();
			role.id = r01.GetInteger ("ID");
			role.gameid = r01.GetInteger ("GameID");
			role.name = r01.GetString ("Name");
			role.des = r01.GetString ("Des");
			role.star = r01.GetInteger ("Star");
			role.basehp = r01.GetInteger ("BaseHp");
			role.baseatt = r01.GetInteger ("BaseAtt");
			role.basespeed = (float)r01.GetDouble ("BaseSpeed");
			role.baseduration = (float)r01.GetDouble ("BaseDuration");
			role.buycost = r01.GetInteger ("BuyCost");
			role.lvupvalue = (float)r01.GetDouble ("LvUpValue");
			localdata.roles.Add (role);
		}
		r01.Release ();
		r01 = new SQLiteQuery (db, "SELECT * FROM Hero"+" ORDER BY ID");
		while (r01.Step()) {
			Hero hero = new Hero ();
			hero.id = r01.GetInteger ("ID");
			hero.name = r01.GetString ("Name");
			hero.des = r01.GetString ("Des");
			hero.skilldes = r01.GetString ("SkillDes");
			hero.star = r01.GetInteger ("Star");
			hero.basehp = r01.GetInteger ("BaseHp");
			hero.baseatt = r01.GetInteger ("BaseAtt");
			hero.basespeed = (float)r01.GetDouble ("BaseSpeed");
			hero.baseduration = (float)r01.GetDouble ("BaseDuration");
			hero.buycost = r01.GetInteger ("BuyCost");
			hero.lvupvalue = (float)r01.GetDouble ("LvUpValue");
			hero.unlocktower = r01.GetInteger ("UnlockTower");
			hero.skill = (Skill)r01.GetInteger ("SkillID");
			hero.skillvalue = (float)r01.GetDouble ("Skillvalue");
			localdata.heros.Add (hero);
		}
		r01.Release ();
		r01 = new SQLiteQuery (db, "SELECT * FROM Monster");
		while (r01.Step()) {
			MonsterInfo m = new MonsterInfo ();
			m.id = r01.GetInteger ("ID");
			m.lvupvalue = (float)r01.GetDouble ("LvUpValue");
			localdata.monsters.Add (m);
		}
		r01.Release ();
		r01 = new SQLiteQuery (db, "SELECT * FROM Tower");
		while (r01.Step()) {
			TowerInfo m = new TowerInfo ();
			m.id = r01.GetInteger ("ID");
			// Each list column holds comma-separated ids; int.Parse throws on any entry that is
			// not a number.
			string s = r01.GetString ("1-8Monster");
			string[] ss = s.Split (',');
			foreach (string t in ss) {
				m.monsterlist01.Add (int.Parse (t));
			}
			s = r01.GetString ("10Monster");
			ss = s.Split (',');
			foreach (string t in ss) {
				m.monsterlist02.Add (int.Parse (t));
			}
			s = r01.GetString ("10Boss");
			ss = s.Split (',');
			foreach (string t in ss) {
				m.bosslist.Add (int.Parse (t));
			}

			localdata.towers.Add (m);
		}
		r01.Release ();
		r01 = new SQLiteQuery (db, "SELECT * FROM Equip");
		while (r01.Step()) {
			EquipInfo equip = new EquipInfo ();
			equip.id = r01.GetInteger ("ID");
			equip.name = r01.GetString ("Name");
			equip.icon = r01.GetInteger ("Icon");
			equip.paytype =(PayType) r01.GetInteger ("CostType");
			equip.cost = r01.GetInteger ("Cost");
			equip.targetHero = r01.GetInteger ("TargetHero");
			equip.skill = (Skill)r01.GetInteger ("Skill");
			// Turns a literal backslash-n in the description into a real line break.
			equip.des = r01.GetString ("Des").Replace ("\\n", "\n");
			equip.value = (float)r01.GetDouble ("Value");
			equip.value2 = r01.GetInteger ("Value2");
			equip.star = r01.GetInteger ("Star");
			localdata.equips.Add (equip);
		}
		r01.Release ();
		r01 = new SQLiteQuery (db, "SELECT * FROM TowerRule");
		while (r01.Step()) {
			TowerRule rule = new TowerRule ();
			rule.targetnum = r01.GetInteger ("TargetNum");
			string s = r01.GetString ("Floor1Num");
			string[] ss = s.Split (',');
			// Each floor column holds a "min,max" pair that GetTowerFloorCount draws from.
			rule.floor1numx1 = int.Parse(ss[0]);
			rule.floor1numx2 = int.Parse(ss[1]);
			s = r01.GetString ("Floor2Num");
			ss = s.Split (',');
			rule.floor2numx1 = int.Parse(ss[0]);
			rule.floor2numx2 = int.Parse(ss[1]);
			s = r01.GetString ("Fllor3Num");
			ss = s.Split (',');
			rule.floor3numx1 = int.Parse(ss[0]);
			rule.floor3numx2 = int.Parse(ss[1]);
			s = r01.GetString ("Fllor4Num");
			ss = s.Split (',');
			rule.floor4numx1 = int.Parse(ss[0]);
			rule.floor4numx2 = int.Parse(ss[1]);
			s = r01.GetString ("Fllor5Num");
			ss = s.Split (',');
			rule.floor5numx1 = int.Parse(ss[0]);
			rule.floor5numx2 = int.Parse(ss[1]);
			s = r01.GetString ("Fllor6Num");
			ss = s.Split (',');
			rule.floor6numx1 = int.Parse(ss[0]);
			rule.floor6numx2 = int.Parse(ss[1]);
			rule.refreshtime = (float)r01.GetDouble ("RefreshTime");
			localdata.towerrules.Add (rule);
		}
		r01.Release ();
		r01 = new SQLiteQuery (db, "SELECT * FROM NickName");
		while (r01.Step()) {
			// Each row adds one entry to each name list; randomName joins one from each.
			localdata.namelist01.Add (r01.GetString ("Name01"));
			localdata.namelist02.Add (r01.GetString ("Name02"));
		}
		r01.Release ();
		r01 = new SQLiteQuery (db, "SELECT * FROM Rank");
		while (r01.Step()) {
			// These scores seed the Rank table the first time LoadRankToSaveData finds it empty.
			localdata.ranks.Add(r01.GetInteger ("towernum"));
		}
		r01.Release ();
		r01 = new SQLiteQuery (db, "SELECT * FROM WrongName");
		while (r01.Step()) {
			localdata.wrongnamelist.Add (r01.GetString ("Name"));
		}
		r01.Release ();
		// The stream database is closed here; InitSaveData reopens db on the save file.
		db.Close ();
	}

	public void InitSaveData()
	{
		// The bundled savedata.db acts as a template, written to the persistent path only when no
		// save file exists yet. The folder is created under the same base that LiveDatabasePath
		// uses.
		byte[] readdata = DatabaseData (saveData);
		string path = LiveDatabasePath (saveData);
        saveData = path;
        Debug.Log(path);
		if (null != readdata) {
			if(!File.Exists(path)){
				if(persistentdatapath != string.Empty){
					System.IO.Directory.CreateDirectory (persistentdatapath + "/tower/");
				}else{
					System.IO.Directory.CreateDirectory (Application.persistentDataPath + "/tower/");
				}
				try {
					using (FileStream cFileStream =new FileStream(path,FileMode.Create,FileAccess.Write)) 
					{  
						cFileStream.Write(readdata,0,readdata.Length);  
					} 
				} catch (System.Exception e) {
					Debug.Log(e);
				}
			}
		}
		db.Open (saveData);
		// Seeding runs before LoadSaveData so that newly inserted rows are read into savedata.
		LoadRoleToSaveData ();
		LoadHeroToSaveData ();
		LoadRankToSaveData ();
		LoadSaveData ();

	}
	public void LoadSaveData(){
		SQLiteQuery r02 = new SQLiteQuery (db, "SELECT * FROM RoleSave ORDER BY ID");
		while (r02.Step()) {
			RoleSave role = new RoleSave ();
			role.id = r02.GetInteger ("ID");
			role.lv = r02.GetInteger ("Lv");
			savedata.rolesaves.Add (role);
		}
		r02.Release ();
		r02 = new SQLiteQuery (db, "SELECT * FROM HeroSave ORDER BY ID");
		while (r02.Step()) {
			HeroSave role = new HeroSave ();
			role.id = r02.GetInteger ("ID");
			role.lv = r02.GetInteger ("Lv");
			role.unlock = r02.GetInteger ("Unlock");
			savedata.herosaves.Add (role);
		}
		r02.Release ();
		r02 = new SQLiteQuery (db, "SELECT * FROM EquipSave");
		while (r02.Step()) {
			EquipSave equip = new EquipSave ();
			equip.id = r02.GetInteger ("ID");
			equip.lv = r02.GetInteger ("Lv");
			savedata.equipsaves.Add (equip);
		}
		r02.Release ();
		r02 = new SQLiteQuery (db, "SELECT * FROM Account");
		// Only the first Account row is read; savedata.account is left unchanged if the table is
		// empty.
		if (r02.Step()) {	
			Account account = new Account ();
			account.nickname = r02.GetString ("NickName");
			account.coin = r02.GetInteger ("Coin");
			account.diamond = r02.GetInteger ("Diamond");
			account.towernum = r02.GetInteger ("TowerNum");
			account.totalday = r02.GetInteger ("TotalDay");
			account.logindate = r02.GetString ("LoginDate");
			account.todaycoin = r02.GetInteger ("TodayCoin");
			account.guide = r02.GetInteger ("Guide");
			account.killmonster = r02.GetInteger ("KillMonster");
			account.toprank = r02.GetInteger ("TopRank");
			account.treecount = r02.GetInteger ("TreeCount");
			account.lastairefresh = r02.GetInteger ("LastAIRefresh");
			account.UID = r02.GetString ("UID");
			savedata.account = account;
		}
		r02.Release ();
		r02 = new SQLiteQuery (db, "SELECT * FROM Rank");
		while (r02.Step()) {
			RankSave rank = new RankSave ();
			rank.id = r02.GetInteger ("ID");
			rank.num = r02.GetInteger ("Num");
			rank.name = r02.GetString ("Name");
			savedata.ranksaves.Add (rank);
		}
		// Pending orders are loaded only when order checking is on and the network is not
		// internal; each starts with hasSendMessage false.
		if ( GSDKpay.IsCheckOrder && !GSDKpay.IsInternalNetwork) {
			r02.Release ();

			//从数据库读取未处理完成的订单
			r02 = new SQLiteQuery (db, "SELECT * FROM PayStrList");
			while (r02.Step ()) {
				paystrInfo safeInfo = new paystrInfo ();
				safeInfo.count = r02.GetInteger ("Count");
				safeInfo.orderid = r02.GetString ("OrderIDStr");
				safeInfo.propid = r02.GetString ("PropID");
				safeInfo.hasSendMessage = false;
				savedata.paystrList.Add (safeInfo);
			}
		}
		r02.Release ();
		
		

		db.Close ();
		
	}

	/// <summary>
	/// Each role with no save row gets one at level 0, so roles added to the tables show up in
	/// existing saves.
	/// </summary>
	void LoadRoleToSaveData(){
		foreach (Role r in localdata.roles) {
			SQLiteQuery r01 = new SQLiteQuery(db,"SELECT * FROM RoleSave WHERE ID=(?)");
			r01.Bind(r.id);
			if (!r01.Step()) {
				r01.Release();
				r01 = new SQLiteQuery(db, "INSERT INTO RoleSave(ID,Lv)VALUES(?,?)");
				r01.Bind(r.id);
				r01.Bind(0);
				r01.Step();
			}
			r01.Release();
			
		} 
	}
	/// <summary>
	/// Adds each missing hero at level 0 with Unlock 0.
	/// </summary>
	void LoadHeroToSaveData(){
		foreach (Hero h in localdata.heros) {
			SQLiteQuery r01 = new SQLiteQuery(db,"SELECT * FROM HeroSave WHERE ID=(?)");
			r01.Bind(h.id);
			if (!r01.Step()) {
				r01.Release();
				r01 = new SQLiteQuery(db, "INSERT INTO HeroSave(ID,Lv,Unlock)VALUES(?,?,0)");
				r01.Bind(h.id);
				r01.Bind(0);
				r01.Step();
			}
			r01.Release();
			
		} 
	}
	/// <summary>
	/// Seeds only when the Rank table is empty: ids start at 1, scores come from localdata.ranks,
	/// and names come from randomName.
	/// </summary>
	void LoadRankToSaveData(){
		SQLiteQuery r01 = new SQLiteQuery(db,"SELECT * FROM Rank");
		if (!r01.Step ()) {
			r01.Release();
			for (int i = 0; i < localdata.ranks.Count; i++) {
				r01 = new SQLiteQuery(db, "INSERT INTO Rank(ID,Num,Name)VALUES(?,?,?)");
				r01.Bind(i+1);
				r01.Bind(localdata.ranks[i]);
				r01.Bind(randomName());
				r01.Step();
				r01.Release();
			}
		}else{
			r01.Release ();
		}
	}

	/// <summary>
	/// Loads the file through WWW and spins until it finishes, which blocks the calling thread for
	/// the whole read.
	/// </summary>
	byte[] DatabaseData (string filename)
	{
		string src = BundleDataPath (filename);
		WWW www = new WWW (src);
		while(!www.isDone){}
		return www.bytes;
	}		
	/// <summary>
	/// Path of the read-only copy shipped in the streaming assets folder.
	/// </summary>
	public string BundleDataPath (string filename)
	{
		return Path.Combine (Application.streamingAssetsPath, filename);
	}

	/// <summary>
	/// Path of the writable copy in the tower subfolder of the chosen persistent base.
	/// </summary>
	public string LiveDatabasePath (string filename)
	{
		if (persistentdatapath != string.Empty) {
			return persistentdatapath + "/tower/" + filename;
		}
		return Application.persistentDataPath+ "/tower/" + filename;
	}
	#endregion
}
