using System.Collections.Generic;

/// <summary>
/// The game's tables, read from data.db by GameManager.LoadDBInfo.
/// </summary>
public class LocalData {
	public List<Role> roles = new List<Role> ();
	public List<Hero> heros = new List<Hero> ();
	public List<MonsterInfo> monsters = new List<MonsterInfo> ();
	public List<TowerInfo> towers = new List<TowerInfo> ();
	public List<EquipInfo> equips = new List<EquipInfo> ();
	public List<TowerRule> towerrules = new List<TowerRule> ();
	public List<string> namelist01 = new List<string> ();
	public List<string> namelist02 = new List<string> ();
	public List<int> ranks = new List<int> ();
	public List<string> wrongnamelist = new List<string> ();
}

//士兵
public class Role {
	public int id;
	public int gameid;
	public string name;
	public string des;
	public int star;
	public int basehp;
	public int baseatt;
	public float basespeed;
	public float baseduration;
	public int buycost;
	public float lvupvalue;
}

//英雄
public class Hero {
	public int id;
	public string name;
	public string des;
	public string skilldes;
	public int star;
	public int basehp;
	public int baseatt;
	public float basespeed;
	public float baseduration;
	public int buycost;
	public float lvupvalue;
	public int unlocktower;
	public Skill skill;
	public float skillvalue;
}

public class MonsterInfo {
	public int id;
	public float lvupvalue;
}

/// <summary>
/// Monsters of one block of ten floors: monsterlist01 on floors 1-9, monsterlist02 and bosslist
/// on the tenth.
/// </summary>
public class TowerInfo {
	public int id;
	public List<int> monsterlist01 = new List<int> ();
	public List<int> monsterlist02 = new List<int> ();
	public List<int> bosslist = new List<int> ();
}

//装备
public class EquipInfo {
	public int id;
	public string name;
	public int icon;
	public PayType paytype;
	public int cost;
	public int targetHero;
	public Skill skill;
	public string des;
	public float value;
	public int value2;
	public int star;
}

/// <summary>
/// Monster counts (min, max) per floor for towers up to targetnum: floors 1-3 on odd towers,
/// 4-6 on even ones; refreshtime is the monster respawn time in seconds.
/// </summary>
public class TowerRule {
	public int targetnum;
	public int floor1numx1;
	public int floor1numx2;
	public int floor2numx1;
	public int floor2numx2;
	public int floor3numx1;
	public int floor3numx2;
	public int floor4numx1;
	public int floor4numx2;
	public int floor5numx1;
	public int floor5numx2;
	public int floor6numx1;
	public int floor6numx2;
	public float refreshtime;
}
