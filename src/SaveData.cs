/*
 * Plain data for the player's save: which soldiers, heroes and equipment are owned and at what
 * level, the ranking entries, the account totals and the pay orders awaiting a check. playerAuto
 * and heroAuto are not saved; each pairs a unit with its save entry and a float timer for sending
 * it out.
 */
using System.Collections.Generic;

/// <summary>
/// The player's save, read from savedata.db by GameManager.LoadSaveData.
/// </summary>
public class SaveData {
	/// <summary>
	/// The lists start empty, so a save with no entries of a kind still gives a list that can be
	/// walked or added to.
	/// </summary>
	public List<RoleSave> rolesaves = new List<RoleSave> ();
	public List<HeroSave> herosaves = new List<HeroSave> ();
	public List<EquipSave> equipsaves = new List<EquipSave> ();
	/// <summary>
	/// Unlike the lists, account has no initializer and stays null until something assigns it.
	/// </summary>
	public Account account;
	public List<RankSave> ranksaves = new List<RankSave> ();
	public List<paystrInfo> paystrList = new List<paystrInfo> ();
}

//lv 0 = not bought
public class RoleSave {
	public int id;
	public int lv;
}

//unlock 1 = unlocked by the hero guide before its floor
public class HeroSave {
	public int id;
	public int lv;
	public int unlock;
}

public class EquipSave {
	public int id;
	public int lv;
}

//排行榜
public class RankSave {
	public int id;
	public int num;
	public string name;
}

public class Account {
	public string nickname;
	public int coin;
	public int diamond;
	public int towernum;
	public int totalday;
	public string logindate;
	public int todaycoin;
	public int guide;
	public int killmonster;
	public int toprank;
	public int treecount;
	public int lastairefresh;
	public string UID;
}

//待验证的订单
public class paystrInfo {
	public string orderid = string.Empty;
	public string propid = string.Empty;
	public int count;
	public bool hasSendMessage;
}

//士兵出兵计时
public class playerAuto {
	public Role role;
	public RoleSave rolesave;
	public float timecounting;
}

//英雄出兵计时
public class heroAuto {
	public Hero hero;
	public HeroSave herosave;
	public float timecounting;
}
