/*
 * Turns owned heroes and leveled equipment into stat bonus counters, then applies them to base
 * attack, HP, speed, damage, duration and revival checks. One shared instance holds the counters.
 * Refresh rebuilds them from the GameManager save data, and the GetFinal* methods,
 * GetSuperBornValue and isRelive only read them, so they return unmodified values until Refresh
 * has run. Several results also depend on Random rolls.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillTotal {
	private static SkillTotal _instance;
	/// <summary>
	/// The *equip fields count only equipment bonuses. Refresh adds the same amounts to the
	/// matching totals below, which are what the calculations use.
	/// </summary>
	public int playerattupequip;
	public int playerhpupequip;
	public int heroattupequip;
	public int herohpupequip;
	public float playerspeedupequip;
	public float herospeedupequip;
	public int playerattup;
	public int playerattadd;
	public int heroattup;
	public int heroattadd;
	public int allattup;
	public int allattadd;
	public int playerhpup;
	public int playerhpadd;
	public int herohpup;
	public int herohpadd;
	public int allhpup;
	public int allhpadd;
	private float playerspeedup;
	private float herospeedup;
	private float allspeedup;
	private int relive;
	private int playerdamagelow;
	/// <summary>
	/// Keyed by target hero id and filled by Refresh from targeted equipment. Each id can appear
	/// once per dictionary, because Dictionary.Add throws on a repeated key.
	/// </summary>
	public Dictionary<int,int> durationDic=new Dictionary<int, int>();
	private List<int> reliveherolist=new List<int>();
	public Dictionary<int,int> heroattDic=new Dictionary<int, int>();
	public Dictionary<int,int> herohpDic=new Dictionary<int, int>();
	public Dictionary<int,float> herosuperbornDic=new Dictionary<int, float>();
	public static SkillTotal GetInstance(){
		if (_instance == null) {
			_instance =new SkillTotal();
		}
		return _instance;
	}
	public float GetSuperBornValue(int id){
		// Random.Range with ints excludes the upper bound, so values 0–49 give id 9 a 50% chance
		// of a 2x multiplier before any equipment entry is checked.
		if(id==9&&Random.Range(0,100)<50){
			return 2f;
		}
        if (herosuperbornDic.ContainsKey (id)) {
			return herosuperbornDic[id];
				}
		return 1;

	}
	/// <summary>
	/// Adds flat bonuses, then multiplies by each percentage in turn. Example: hero att 100,
	/// heroattadd 10, heroattup 20, heroattDic 50, allattup 10 gives 110×1.2×1.5×1.1 = 217.8,
	/// truncated to 217.
	/// </summary>
	public long GetFinalAtt(long att,PlayerType type,int roleid){
		float final = att;
		if (type==PlayerType.Hero) {
			final+=heroattadd+allattadd;
			final*=1+heroattup*0.01f;
			if(heroattDic.ContainsKey(roleid)){
				final*=1+heroattDic[roleid]*0.01f;
			}
		}else{
			final+=playerattadd+allattadd;
			final*=1+playerattup*0.01f;
		}
		final*=1+allattup*0.01f;
		// A hero with role 4 has a 20% chance to double the already-boosted attack.
		if(type==PlayerType.Hero&&roleid==4&&Random.Range(0,100)<20){
			return (long)(final*2);
		}
		       return (long)final;
	
	}
	public float GetFinalDuration(int roleid,float duration){
		if (durationDic.ContainsKey (roleid)) {
			// Reduces the duration by a percentage. For example, 30 turns 10 seconds into 7.
			return duration*(1-durationDic[roleid]*0.01f);	
		}
		return duration;
		                 
	}
	/// <summary>
	/// Same order as GetFinalAtt (flat, role percentage, per-hero percentage, shared percentage),
	/// but with no random doubling.
	/// </summary>
	public long GetFinalHP(float hp,PlayerType type,int roleid){
		float final = hp;
		if (type==PlayerType.Hero) {
			final+=herohpadd+allhpadd;
			final*=1+herohpup*0.01f;
			if(herohpDic.ContainsKey(roleid)){
				final*=1+herohpDic[roleid]*0.01f;
			}
		}else{
			final+=playerhpadd+allhpadd;
			final*=1+playerhpup*0.01f;
		}
		final*=1+allhpup*0.01f;

		return (long)final;
 	}
	/// <summary>
	/// Speed bonuses are flat additions, with no percentage scaling.
	/// </summary>
	public float GetFinalSpeed(float speed,PlayerType type){
		float final=speed;
		final+=allspeedup;
		if (type==PlayerType.Hero) {
			final+=herospeedup;
		}else{
			final+=playerspeedup;
		}
		return final;
	}
	public long GetFinalDamage(long damage,PlayerType type,int roleid){
		if (type == PlayerType.Hero) {
			// Only heroes with role 5 get the 20% chance to halve incoming damage; other heroes
			// and TREE take it unchanged.
			if(Random.Range(0,100)<20&&roleid==5){
				return (long)(damage*0.5f);
			}
			return damage;
		} else if(type==PlayerType.TREE){
			return damage;
		}
		// Every remaining type is reduced by playerdamagelow percent. For example, 200 damage with
		// 25 becomes 150.
		return (long)(damage* (1-playerdamagelow * 0.01f));
	}
	/// <summary>
	/// Soldier revival is a percentage roll. Hero revival is fixed by equipment.
	/// </summary>
	public bool isRelive(PlayerType type,int roleid){
		if (type == PlayerType.Soldier) {
			// relive is a percentage. With 30, the roll of 0–99 succeeds for 30 of 100 values.
			return Random.Range(0,100)<relive;
		}
		return reliveherolist.Contains(roleid);

	}
	/// <summary>
	/// Zeroes and clears everything first, so repeated calls don't stack bonuses. Then it sums hero
	/// skills and equipment.
	/// </summary>
	public void Refresh(){
		playerattup=heroattup=allattup=playerhpup=herohpup=allhpup=0;
		playerspeedup=herospeedup=allspeedup=0;
		playerattadd=heroattadd=allattadd=playerhpadd=herohpadd=allhpadd=0;
		relive=playerdamagelow=0;
		heroattDic.Clear();
		herohpDic.Clear();
		durationDic.Clear ();
		reliveherolist.Clear ();
		herosuperbornDic.Clear ();
		foreach (HeroSave hs in GameManager.GetInstance().savedata.herosaves) {
			// Only heroes with lv above 0 contribute their skill.
			if(hs.lv>0){
				Hero h=GameManager.GetInstance().GetHero(hs.id);
				switch (h.skill) {
				case Skill.PLAYERATTUP:
					playerattup+=(int)h.skillvalue;
					break;
				case Skill.HEROATTUP:
					heroattup+=(int)h.skillvalue;
					break;
				case Skill.ALLATTUP:
					allattup+=(int)h.skillvalue;
					break;
				case Skill.PLAYERHP:
					playerhpup+=(int)h.skillvalue;
					break;
				case Skill.HEROHP:
					herohpup+=(int)h.skillvalue;
					break;
				case Skill.ALLHP:
					allhpup+=(int)h.skillvalue;
					break;
				case Skill.PLAYERSPEED:
						playerspeedup+=h.skillvalue;
					break;
				case Skill.HEROSPEED:
						herospeedup+=h.skillvalue;
					break;
				case Skill.ALLSPEED:
						allspeedup+=h.skillvalue;
					break;
				case Skill.PLAYERRELIVE:
					relive+=(int)h.skillvalue;
					break;
				case Skill.PLAYERLOWDAMAGE:
					playerdamagelow+=(int)h.skillvalue;
					break;
				// This skill raises both player attack and player HP percentages by the same
				// value.
				case Skill.PLAYERATTANDHPUP:
					playerattup+=(int)h.skillvalue;
					playerhpup+=(int)h.skillvalue;
					break;
				}

			}
		}
		// The equipment counters are reset here, after the hero pass, so they never include hero
		// skill bonuses.
		playerattupequip=playerhpupequip=heroattupequip=herohpupequip=0;
		playerspeedupequip=herospeedupequip=0;
		foreach (EquipSave es in GameManager.GetInstance().savedata.equipsaves) {
			if(es.lv>0){
				EquipInfo equip=GameManager.GetInstance().GetEquip (es.id);
				// A nonzero targetHero marks equipment tied to one hero. Stat-up cases apply only
				// when that hero is owned, but the per-hero dictionary and revive entries are
				// added whether or not the hero is owned.
				if(equip.targetHero!=0){
					bool isHave=GameManager.GetInstance ().GetHeroSave(equip.targetHero).lv>0;
					switch (equip.skill) {
					case Skill.SUPERBORN:
						herosuperbornDic.Add(equip.targetHero,equip.value);
						break;
					case Skill.ALLATTANDHPUP:
						if(isHave){
							playerattup+=(int)equip.value;
							heroattup+=(int)equip.value;
							playerhpup+=(int)equip.value;
							herohpup+=(int)equip.value;
							playerattupequip+=(int)equip.value;
							playerhpupequip+=(int)equip.value;
							heroattupequip+=(int)equip.value;
							herohpupequip+=(int)equip.value;
						}
						break;
					case Skill.HEROATTUP:
						if(isHave){
							heroattup+=(int)equip.value;
							heroattupequip+=(int)equip.value;
						}
						break;
					case Skill.HEROHP:
						if(isHave){
							herohpup+=(int)equip.value;
							herohpupequip+=(int)equip.value;
						}
						break;
					case Skill.HEROHPANDATTSUPER:
					heroattDic.Add(equip.targetHero,(int)equip.value);
					herohpDic.Add(equip.targetHero,(int)equip.value);
						break;
					case Skill.HEROATTSUPER:
						heroattDic.Add(equip.targetHero,(int)equip.value);
						break;
					case Skill.HEROHPSUPER:
						herohpDic.Add(equip.targetHero,(int)equip.value);
						break;
					case Skill.HERORELIVE:
						reliveherolist.Add(equip.targetHero);
						break;
					case Skill.DURATIONDOWN:
						durationDic.Add(equip.targetHero,(int)equip.value);
						break;
					}

				}else{
				switch (equip.skill) {
				case Skill.PLAYERATTUP:
					playerattup+=(int)equip.value;
					playerattupequip+=(int)equip.value;
					playerattadd+=equip.value2;
					break;
				case Skill.HEROATTUP:
					heroattup+=(int)equip.value;
					heroattupequip+=(int)equip.value;
					heroattadd+=equip.value2;
					break;
				case Skill.ALLATTUP:
					allattup+=(int)equip.value;
					playerattupequip+=(int)equip.value;
					heroattupequip+=(int)equip.value;
					allattadd+=equip.value2;
					break;
				case Skill.PLAYERHP:
					playerhpup+=(int)equip.value;
					playerhpupequip+=(int)equip.value;
					playerhpadd+=equip.value2;
					break;
				case Skill.HEROHP:
					herohpup+=(int)equip.value;
					herohpupequip+=(int)equip.value;
					herohpadd+=equip.value2;
					break;
				case Skill.ALLHP:
					allhpup+=(int)equip.value;
					playerhpupequip+=(int)equip.value;
					herohpupequip+=(int)equip.value;
					allhpadd+=equip.value2;
					break;
				case Skill.PLAYERSPEED:
					playerspeedup+=equip.value;
					playerspeedupequip+=equip.value;
					break;
				case Skill.HEROSPEED:
					herospeedup+=equip.value;
					herospeedupequip+=equip.value;
					break;
				case Skill.ALLSPEED:
					allspeedup+=equip.value;
					playerspeedupequip+=equip.value;
					herospeedupequip+=equip.value;
					break;
				}
				}
			}
		}
	}
}
