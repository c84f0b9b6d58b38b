/// <summary>
/// Currency of a price. EquipInfo.paytype is read from Equip.CostType by this number.
/// </summary>
public enum PayType {
	Coin = 0,
	Diamond = 1
}

/// <summary>
/// Skill of a hero (Hero.SkillID) or of an equipment (Equip.Skill), numbered as data.db stores it.
/// 0 is no table skill: heroes 4, 5 and 9 have their talent coded in SkillTotal.
/// </summary>
public enum Skill {
	PLAYERATTUP = 1,
	HEROATTUP = 2,
	ALLATTUP = 3,
	PLAYERHP = 4,
	HEROHP = 5,
	ALLHP = 6,
	PLAYERSPEED = 7,
	HEROSPEED = 8,
	ALLSPEED = 9,
	PLAYERRELIVE = 10,
	PLAYERLOWDAMAGE = 11,
	PLAYERATTANDHPUP = 12,
	SUPERBORN = 13,
	ALLATTANDHPUP = 14,
	HEROHPANDATTSUPER = 15,
	HEROATTSUPER = 16,
	HEROHPSUPER = 17,
	HERORELIVE = 18,
	DURATIONDOWN = 19
}
