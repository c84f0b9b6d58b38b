/*
 * Monster is an enemy whose hp and attack scale with the tower number. Init must run before
 * FixedUpdate, since it creates attribute and slider. Player's trigger code calls Damage, which
 * applies the hit, makes a grounded survivor hop, and on death may pay coins before starting Dead.
 * FixedUpdate snaps the monster onto ground and regenerates it after 3 s without damage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Monster : MonoBehaviour
{
	private bool boss=false;
	public string hp;
	public string att;

	public Tower  tower;
	public int id;

	private bool grounded;

	public TotalAttribute attribute;

	public HpSlider slider;

	private float timeCounting,recovertimeCounting;
	private bool checkground=true;

	// Use this for initialization
	void Start ()
	{
	}

	public void Init(bool showslider,MonsterInfo  m,int towernum)
	{
		// Ids divisible by 5 are bosses: they get 5x hp, a boss hp bar, and guaranteed coin drop
		// eligibility.
		boss=(m.id%5==0);
		id=m.id;
		attribute=new TotalAttribute();
		// (towernum-1)/50 divides two ints, so it truncates. With lvupvalue 1 and towernum 60 this
		// gives (60-1)/50=1, multiplier 2, and 25*(1+2)*60=4500 hp, or 22500 for a boss.
		attribute.hp=attribute.maxhp=Mathf.FloorToInt((25*(m.lvupvalue+((towernum-1)/50)*(towernum<=100?2:(towernum <=200?5:10))) *towernum)) *(boss?5:1);
		if (boss && towernum==50)
		{
			attribute.hp=attribute.maxhp=attribute.maxhp*3;
		}
		// With lvupvalue 1 and towernum 60, 10*59/100 truncates to 5, giving 2*(1+5)*60=720. The
		// result is raised to 1 when the floor yields 0.
		attribute.att=Mathf.FloorToInt(2*(m.lvupvalue+((10*(towernum-1)/100)))*towernum);
		if (attribute.att==0)
			attribute.att=1;
		
		if (!boss)
			slider=UIControl.GetInstance().InitHp(transform.FindChild("hp"));
		else
			slider=UIControl.GetInstance().InitBossHp(transform.FindChild("hp"));
		slider.gameObject.SetActive(showslider);
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		hp=attribute.hp+"";
		att=attribute.att+"";

		if (attribute.hp<=0)
			return;

		// Only colliders on layer 8 count as ground, probed 0.1 units below the pivot.
		LayerMask mask=1<<8;
		if (checkground)
		{
			if (Physics2D.Raycast(transform.position,Vector2.up*-1,0.1f,mask))
			{
				// Only a falling monster has its gravity removed and stops checking ground. While
				// rising it is marked grounded but keeps checking, and Jump turns checking back
				// on.
				if (rigidbody2D.velocity.y<0)
				{
					rigidbody2D.gravityScale=0;
					rigidbody2D.isKinematic=true;
					rigidbody2D.isKinematic=false;
					checkground=false;
				}
				grounded=true;
			}
			else
			{
				grounded=false;
			}
		}


		// Damage resets timeCounting, so regeneration starts once more than 3 s pass without a hit
		// and repeats every fixed step until hp is full.
		if (attribute.hp<attribute.maxhp)
		{
			timeCounting+=Time.deltaTime;
			if (timeCounting>3f)
			{
				recoverHP();	
			}
		}
	}


	void recoverHP()
	{
		// This heals 30% of maxhp per second, rounded up per step. For maxhp 4500 and deltaTime
		// 0.02 that is 27 hp per step.
		attribute.hp+=Mathf.CeilToInt(attribute.maxhp*0.3f*Time.deltaTime);
		if (attribute.hp>attribute.maxhp)
		{
			attribute.hp=attribute.maxhp;
		}
		slider.SetValue((float)attribute.hp/attribute.maxhp);
	}

	/// <summary>
	/// Disabling the collider first stops further hits. The body is then knocked back and up,
	/// shrunk and spun each fixed step until its y scale is at most 0.1, then destroyed.
	/// </summary>
	IEnumerator Dead()
	{
		GameManager.GetInstance().AddKillMonster();
		collider2D.enabled=false;
		tower.RemoveMonster(this);
		if (slider.gameObject)
			Destroy(slider.gameObject);
		Transform pic=transform.FindChild("pic");
		rigidbody2D.gravityScale=1;
		rigidbody2D.velocity=new Vector2(0,0);
		rigidbody2D.AddForce(new Vector2(transform.localScale.x*-1*5f,8),ForceMode2D.Impulse);
		bool left=transform.localScale.x<0;// 左向右减法
		while (transform.localScale.y>0.1f)
		{
			// Adding for a negative x scale and subtracting for a positive one shrinks the width
			// toward zero in either facing.
			transform.localScale=new Vector3(left?transform.localScale.x+Time.deltaTime*0.8f:transform.localScale.x-Time.deltaTime*0.8f,transform.localScale.y-Time.deltaTime*0.8f,1);
			float newangle=pic.localEulerAngles.z+Time.deltaTime*800;
			pic.localRotation=Quaternion.Euler(0,0,newangle);
			yield return new WaitForFixedUpdate();
		}
		Destroy(gameObject);
	}
	
	//返回true，表示死亡
	public bool Damage(long att,PlayerType type)
	{
		if (!slider.gameObject.activeSelf)
			slider.gameObject.SetActive(true);
		// Random.Range with ints excludes the upper bound, so damage varies by -2 to +2.
		long realatt=att+Random.Range(-2,3);//让怪物受到伤害有异常，
		timeCounting=recovertimeCounting=0;
		attribute.hp-=realatt;
		if (type==PlayerType.Hero || type==PlayerType.TREE)
		{
			
			GameObject attfx=Resources.Load("Fx/attfx") as GameObject;
			Instantiate(attfx,collider2D.bounds.center,new Quaternion());
		}
		// Soldiers use damage style 1; heroes and trees use style 2.
		UIControl.GetInstance().InitDamage(type == PlayerType.Soldier ? 1 : 2,transform.FindChild("hp"),realatt);
		if (attribute.hp<=0)
		{
			// 要计算金币，杀掉monster时
			if (GameManager.GetInstance().savedata.account.todaycoin <GameManager.GetInstance().GetTodayMaxCoin())
			{
				if (Random.Range(0,100)< (tower.towernum<=50?90:20) || id%5==0)
				{
					int count=tower.GetDropCoinCount(id%5==0);
					UIControl.GetInstance().InitCoin(transform.FindChild("coin"),count);
					GameManager.GetInstance().AddCoin(count);
					GameManager.GetInstance().AddTodayCoin(count);
				}
			}
			
			// The death sound plays only for towers at or beyond GameManager's current towernum.
			if (tower.towernum>=GameManager.GetInstance().towernum)
				SoundManager.GetInstance().playSound("dead01");
			StartCoroutine(Dead());
			return true;
		}
		else
		{
			if (grounded)
			{
				Jump();
			}
		}
		// A killed monster has already returned true, so the bar is only updated for survivors.
		if (slider)
			slider.SetValue((float)attribute.hp/attribute.maxhp);
		return false;
	}

	void Jump()
	{
		checkground=true;
		rigidbody2D.gravityScale=2;
		rigidbody2D.velocity=new Vector2(0,0);
		rigidbody2D.AddForce(new Vector2(0f,4f),ForceMode2D.Impulse);	
	}
}
