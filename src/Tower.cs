/*
 * Spawns, tracks and respawns a tower's monsters. Awake gathers spawn points from three floor
 * children, and Init, which must run after Awake, places randomly chosen monsters on them through
 * GameManager data. Recorded monsters keep their spawn position and id, so that when RemoveMonster
 * clears one, FixedUpdate can recreate it after reliveCD. ClearTower destroys the recorded
 * monsters and the tower object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tower : MonoBehaviour {
    private TowerInfo info;
	public int towernum =1;
    public List<List<Transform>> monsterPos = new List<List<Transform>>();

    private float reliveCD = 10f;
    private List<monsterRecord> monsterList = new List<monsterRecord>();
    // Use this for initialization
    void Awake () {
        // Each direct child of floor1, floor2 and floor3 is a spawn point, and list order sets the
        // floor index i that Init pairs with countInfo[i].
        Transform floor1 = transform.FindChild("floor1");
        List<Transform> list0 = new List<Transform>();
        foreach (Transform child in floor1) {
            list0.Add(child);
        }
        monsterPos.Add(list0);
        Transform floor2 = transform.FindChild("floor2");
        List<Transform> list1 = new List<Transform>();
        foreach (Transform child in floor2) {
            list1.Add(child);
        }
        monsterPos.Add(list1);
        Transform floor3 = transform.FindChild("floor3");
        List<Transform> list2 = new List<Transform>();
        foreach (Transform child in floor3) {
            list2.Add(child);
        }
        monsterPos.Add(list2);
    }

    public void OpenTower(){
		foreach (monsterRecord m in monsterList ) {
			if(m.monster){
				// Only living recorded monsters get their slider shown, so monsters whose ids are
				// multiples of 5 are skipped.
				m.monster.slider.gameObject.SetActive (true);
			}
		}
	}

	public void ClearTower(){
		foreach (monsterRecord m in monsterList ) {
			if(m.monster){
				Destroy (m.monster.gameObject);
			}
		}
		// A tower named with a trailing '2' removes its parent, or itself when it has no parent.
		if (name [name.Length - 1] == '2') {
			if (transform.parent == null) {
				Destroy (gameObject);
			} else {
				Destroy (transform.parent.gameObject);
			}
		} else {
			Destroy (transform.gameObject);
		}
	}

	public void GameOver(){
		if (!transform.FindChild ("open").gameObject.activeSelf) {
			Transform open = transform.FindChild ("open");
			open.gameObject.SetActive (true);
			// Only even-numbered towers move the opened object and move/move03 to positions based
			// on initPlayerPos.
			if (towernum % 2 == 0) {
				open.position = GameManager.GetInstance ().initPlayerPos+new Vector3(-0.6f,0.7f);
				transform.FindChild ("move/move03").position = GameManager.GetInstance ().initPlayerPos;
			}
		}
	}

	//掉落金币，妖塔越靠后，金币掉落越多。1-100掉1个，101-200掉2个，以此类推
	//boss怪掉落5倍金币
	public int GetDropCoinCount(bool boss){
        // For example, tower 150 gives 1+149/100 = 2 coins, or 10 for a boss. Random.Range(-1, 2)
        // returns -1, 0 or 1, so a boss drops 9 to 11 coins.
        int dropCoinCount = (1+(towernum-1)/100)*(boss?5:1);
        if (dropCoinCount > 1) {
            return dropCoinCount + Random.Range(-1, 2);
        }
		return dropCoinCount;
	}

    public void Init()
    {
        info = GameManager.GetInstance().GetTowerInfo(towernum);
        int[] countInfo = GameManager.GetInstance().GetTowerFloorCount(towernum);
        reliveCD = GameManager.GetInstance().GetTowerRule(towernum).refreshtime;
        //随机生成怪
        for (int i = 0; i < monsterPos.Count; i++)
        {
            int count = countInfo[i];
            List<Transform> floorPos = new List<Transform>();
            while (count > 0)
            {
                // Picked points are removed from monsterPos, so a floor with fewer points than its
                // count spawns fewer monsters.
                if (monsterPos[i].Count <= 0) break;
                int n = Random.Range(0, monsterPos[i].Count);
                floorPos.Add(monsterPos[i][n]);
                monsterPos[i].RemoveAt(n);
                count--;
            }
            // int.Parse needs every spawn point name to be an integer.
            SortTransformList(floorPos);
            for (int j = 0; j < floorPos.Count; j++)
            {
                int id = 1;
                // On the third floor of every tenth tower, the last point after sorting (the
                // lowest-numbered one) gets a boss and the others use monsterlist02.
                if (towernum % 10 == 0 && i == 2)
                {
                    if (j == floorPos.Count - 1)
                    {
                        id = info.bosslist[Random.Range(0, info.bosslist.Count)];
                    }
                    else {
                        id = info.monsterlist02[Random.Range(0, info.monsterlist02.Count)];
                    }
                }
                else {
                    id = info.monsterlist01[Random.Range(0, info.monsterlist01.Count)];
                }

                bool left =isleft( floorPos[j].position);
				InitMonster(left, floorPos[j].position, id);
			}
		}
        UIControl.GetInstance().InitNum(transform.FindChild("numPos"),towernum);
	}

	//Monster删除前调用，从记录中移除
	public void RemoveMonster(Monster m){
		for (int i = 0;i<monsterList.Count ;i++ ) {
			// Nulling the record instead of removing it keeps the index stable, so UpdateMonster
			// can replace the entry in the same slot.
			if (monsterList [i].monster == m) {
				monsterList [i].monster = null;
			}
		}
	}

	//生成怪物
    void InitMonster(bool left ,Vector3 vec,int id)
    {
        MonsterInfo info = GameManager.GetInstance().GetMonsterInfo(id);
        
        // For id 12 this loads the resource "monster012".
        GameObject monster = Resources.Load("monster0" + id) as GameObject;
        GameObject go = (GameObject)Instantiate(monster, vec, default(Quaternion));
		// A negative x scale mirrors the monster to face left.
		go.transform.localScale = new Vector3 ((left?-1:1),1,1);
		Monster m = go.GetComponent<Monster>();
		m.Init(false, info,towernum);
		m.tower = this;
        //如果是怪物id是5的倍数，那么就不用更新了
        if (id % 5 != 0)
        {
            // Monsters whose ids are multiples of 5 are not recorded, so they never respawn and
            // ClearTower does not destroy them.
            monsterRecord record = new monsterRecord();
            record.id = m.id;
            record.monster = m;
            record.pos = vec;
            monsterList.Add(record);
        }
	}


    void SortTransformList(List<Transform> list)
    {
        for (int i=0; i < list.Count; i++)
        {
            for (int j = 0; j < list.Count - 1 - i; j++)
            {
                int a = int.Parse(list[j].name);
                int b = int.Parse(list[j + 1].name);
                if (b > a) {
                    Transform temp = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = temp;
                }
            }
        }
    }

	//更新怪物
	void UpdateMonster(bool left ,Vector3 vec,int i,int id)
    {
        MonsterInfo info = GameManager.GetInstance().GetMonsterInfo(id);

        GameObject monster = Resources.Load("monster0" + id) as GameObject;
        GameObject go = (GameObject)Instantiate(monster, vec, default(Quaternion));
		go.transform.localScale = new Vector3 ((left?-1:1),1,1);
		Monster m = go.GetComponent<Monster>();
		m.Init(false, info,towernum);
		m.tower = this;
		monsterRecord record = new monsterRecord ();
		record.monster = m;
		record.id = m.id;
		record.pos = vec;
		// The new record starts with timecounting 0 and keeps the same slot, position and id.
		monsterList [i] = record;
	}



	void FixedUpdate () {
		bool respawning = false;
		// Even towers respawn only while their number is above GameManager's towernum, and odd
		// towers also when it is equal. With GameManager at 4, tower 4 stops and tower 5 keeps
		// respawning.
		if (towernum % 2 == 0) {
			if (towernum > GameManager.GetInstance ().towernum) {
				respawning = true;
			}
		} else {
			if (towernum >= GameManager.GetInstance ().towernum) {
				respawning = true;
			}
		}
		if(respawning){
            //重生怪物
            for (int i=0;i<monsterList.Count ;i++ ) {
				if (monsterList [i].monster == null) {
					// Time is counted only while the slot is empty, and it restarts after each
					// respawn.
					monsterList [i].timecounting += Time.deltaTime;
					if (monsterList [i].timecounting >= reliveCD) {
						bool left = isleft(monsterList [i].pos);
						UpdateMonster (left, monsterList [i].pos, i,monsterList[i].id);
						monsterList [i].timecounting = 0;
					}
				}
			}
		}
	}

	//判断怪物生成点方向 true=left
	bool isleft(Vector3 position){
		// For example, y = -3 faces left, y = 0 faces right, and y = 2 faces left.
		if (position.y < -2) {
			return true;
		}else if (position.y < 1) {
			return false;
		}
		return true;
	}

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        foreach (List<Transform> floor in monsterPos)
        {
            foreach (Transform vec in floor)
            {
                // Destroyed spawn-point transforms test false and are skipped.
                if (vec)
                {
                    Gizmos.DrawSphere(vec.position, 0.25f);
                }
            }
        }
    }
}

/// <summary>
/// Keeps a slot's position and id after its monster is gone, so the respawn uses the same place and
/// monster type.
/// </summary>
class monsterRecord {
    public int id;
	public Monster monster;
	public float timecounting;
	public Vector3 pos;
}
