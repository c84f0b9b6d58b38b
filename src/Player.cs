/*
 * Player drives soldiers, heroes and tree allies. One of three Init overloads sets the type and
 * stats, then FixedUpdate walks along dir while grounded or rises while climbing. OnTriggerEnter2D
 * resolves contacts: monsters trade damage through Monster.Damage, doors start a climb, teleport
 * or remove the player, and jump pads, walls and chests each have their own effect. Removal goes
 * through DeletePlayer on GameManager, and most tree removals also decrement TreeManCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public enum PlayerType
{
	Soldier,Hero,TREE
}

public class Player : MonoBehaviour
{
	/// <summary>
	/// Holds the last tree-sound time truncated to whole seconds.
	/// </summary>
	int timecounting=0;

	public bool killbyboss;
	
	public string hp;
	public string att;
	
	/// <summary>
	/// Only the tree Init creates this, so soldiers and heroes keep null and every use checks it
	/// first.
	/// </summary>
	public HpSlider slider; // tree的hp
	
	/// <summary>
	/// Counts revives used; Dead allows one.
	/// </summary>
	private int relivecount;

	
	private int totalid;
	private PlayerType type;
	
	
	
	
	private bool climbing;
	private Vector3 targetclimbPos;
	
	private TotalAttribute attribute;
	
	public bool grounded;
	
	int roleid;
	private Vector3 dir=Vector3.right;
	
	private bool checkground=true;
	
	// Use this for initialization
	void Start ()
	{
		// This reads the type set by Init; trees draw above heroes, and heroes draw above
		// soldiers.
		switch (type)
		{
		case PlayerType.Soldier:
			transform.GetChild(0).GetComponent<Renderer>().sortingOrder=4;
			break;
		case  PlayerType.Hero:
			transform.GetChild(0).GetComponent<Renderer>().sortingOrder=5;
			break;
		case PlayerType.TREE:
			transform.GetChild(0).GetComponent<Renderer>().sortingOrder=6;
			break;
		}
	}
	
	public void Init(Role role,RoleSave rolesave)
	{
		type=PlayerType.Soldier;
		totalid=GameManager.GetInstance().AddNewPlayer(this,type);
		roleid=role.id;
		attribute=new TotalAttribute();
		attribute.speed=SkillTotal.GetInstance().GetFinalSpeed(role.basespeed,type);
		// Hp passes through SkillTotal here, while att is stored raw and only adjusted at hit time
		// by GetFinalAtt.
		attribute.hp=attribute.maxhp=SkillTotal.GetInstance().GetFinalHP(role.basehp*role.lvupvalue*rolesave.lv,type,roleid);
		attribute.att=(long)(role.baseatt*role.lvupvalue*rolesave.lv);
	}
	
	public void Init(long hp,float speed,long att)
	{
		// Trees sit at z -0.2 and heroes at z -0.1, separating them in depth from soldiers.
		transform.localPosition=new Vector3(transform.localPosition.x,transform.localPosition.y,-0.2f);
		type=PlayerType.TREE;
		attribute=new TotalAttribute();
		attribute.speed=speed;
		attribute.hp=attribute.maxhp=hp;
		attribute.att=att;
		
		slider=UIControl.GetInstance().InitTreeHp(transform.FindChild("hp"));
		
		// Trees register through treelist and TreeManCount rather than AddNewPlayer.
		GameManager.GetInstance().treelist.Add(this);
		GameManager.GetInstance().TreeManCount++;
	}

	public void Init(Hero role,HeroSave rolesave)
	{
		transform.localPosition=new Vector3(transform.localPosition.x,transform.localPosition.y,-0.1f);
		type=PlayerType.Hero;
		totalid=GameManager.GetInstance().AddNewPlayer(this,type);
		roleid=role.id;
		attribute=new TotalAttribute();
		// superbornvalue scales the base speed, hp and attack alike.
		float superbornvalue= SkillTotal.GetInstance().GetSuperBornValue(role.id);
		attribute.speed=SkillTotal.GetInstance().GetFinalSpeed(role.basespeed*superbornvalue,type);
		attribute.hp=attribute.maxhp=SkillTotal.GetInstance().GetFinalHP(role.basehp*role.lvupvalue*rolesave.lv*superbornvalue,type,roleid);
		attribute.att=(long)(role.baseatt*role.lvupvalue*rolesave.lv*superbornvalue);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if (Time.realtimeSinceStartup-timecounting >1.5f)
		{
			// 播放树人音乐
			if (type==PlayerType.TREE && attribute.hp>0)
			{
				SoundManager.GetInstance().playSound("tree");
			}
			timecounting=(int)Time.realtimeSinceStartup;
		}
		// A player that falls below y -50 is removed as lost.
		if (transform.position.y<-50)
		{
			if (type==PlayerType.TREE)
				GameManager.GetInstance().TreeManCount--;
			GameManager.GetInstance().DeletePlayer(totalid,type);
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Knockback pushes against the facing: a left-facing player (x scale &lt; 0) goes right. The
	/// tiny positive y velocity keeps the next ground check, which grounds only when velocity.y ≤
	/// 0, from treating the player as landed.
	/// </summary>
	void Hit(bool reverse)
	{
		checkground=true;
		rigidbody2D.gravityScale=2;
		rigidbody2D.velocity=new Vector2(0,0.001f);
		rigidbody2D.AddForce(new Vector2(transform.localScale.x<0?4f:-4f,4f),ForceMode2D.Impulse);	
	}
	
	void Jump()
	{
		checkground=true;
		rigidbody2D.gravityScale=2;
		rigidbody2D.velocity=new Vector2(0,0.001f);
		rigidbody2D.AddForce(new Vector2(0,6f),ForceMode2D.Impulse);
	}
	
	/// <summary>
	/// Ground handling runs before the hp check, so a dead body still falls and lands.
	/// </summary>
	void FixedUpdate ()
	{
		hp=attribute.hp+"";
		att=attribute.att+"";
		
		LayerMask mask=1<<8;
		if (checkground)
		{
			// The ground hit is ignored while climbing, so a ladder start on the floor does not
			// stop the climb.
			if (Physics2D.Raycast(transform.position,Vector2.up*-1,0.1f,mask) && !climbing)
			{
				// 只有在落下的时候，才不清掉速度
				if (rigidbody2D.velocity.y<0)
				{
					rigidbody2D.gravityScale=0;
					rigidbody2D.isKinematic=true;
					rigidbody2D.isKinematic=false;
				}
				// Grounding happens only once the player is no longer rising. Checks then stop
				// until Hit, Jump, ResetPos or a door sets checkground again.
				if (rigidbody2D.velocity.y<=0)
				{
					grounded=true;
					checkground=false;
				}
			}
			else
			{
				grounded=false;
				rigidbody2D.gravityScale=2;
			}
		}
		
		if (attribute.hp<=0)
			return;
		
		if (climbing)
		{
			// The climb moves at 3.5x speed against 3x for walking, and ends once y reaches the
			// target without snapping to it.
			transform.position += Vector3.up*Time.deltaTime*attribute.speed*3.5f;
			if (transform.position.y>=targetclimbPos.y )
			{
				climbing=false;
				rigidbody2D.isKinematic=false;
			}
		}
		else if (grounded)
		{
			transform.position += dir*Time.deltaTime*attribute.speed*3;
		}
	}
	
	public void ResetPos()
	{
		grounded =false;
		climbing=false;
		transform.localScale=Vector3.one;
		checkground=true;
		rigidbody2D.isKinematic=false;
		dir=Vector3.right;
	}
	
	/// <summary>
	/// Shows the hero 02 guide when it applies, then either revives once or removes the player for
	/// good.
	/// </summary>
	IEnumerator Dead()
	{
		
		//判断是否要指引英雄02
		if (GameManager.GetInstance().checkingguide02
		    && GameManager.GetInstance().towernum>=48
		    && !GameManager.GetInstance().guiding 
		    && GameManager.GetInstance().GetHeroSave(1).lv==0)
		{
			if (GameManager.GetInstance().towernum>=50)
			{
				UIControl.GetInstance().InitGuide02();
			}
			else
			{
				if (killbyboss)
				{
					// 被boss下死
					UIControl.GetInstance().InitGuide02();
				}
			}
		}
	
		// During a revive the collider stays off for about 2.7 s so no contacts are handled. Hp is
		// restored just before the collider comes back.
		bool relive=SkillTotal.GetInstance().isRelive(type,roleid);
		if (relive && relivecount<1)
		{
			// 复活
			relivecount++;
			collider2D.enabled=false;
			transform.GetChild(0).GetComponent<SkeletonAnimation>().state.SetAnimation(0,"dead",false);
			yield return new WaitForSeconds(0.5f);
			transform.GetChild(0).GetComponent<SkeletonAnimation>().timeScale=0;
			yield return new WaitForSeconds(2);
			transform.GetChild(0).GetComponent<SkeletonAnimation>().timeScale=1;
			transform.GetChild(0).GetComponent<SkeletonAnimation>().state.SetAnimation(0,"run",true);
			attribute.hp=attribute.maxhp;
			yield return new WaitForSeconds(0.2f);
			collider2D.enabled=true;
		}
		else
		{
			if (type==PlayerType.TREE)
			{
				GameManager.GetInstance().TreeManCount--;
			}
			else if (type==PlayerType.Hero)
			{
				transform.FindChild("fx").gameObject.SetActive(false);
			}
			if (slider) // hero没有slider，同时parent会是null，出错误
				Destroy(slider.gameObject);
			
			GameManager.GetInstance().DeletePlayer(totalid,type);
			
			transform.GetChild(0).GetComponent<SkeletonAnimation>().state.SetAnimation(0,"dead",false);
			yield return new WaitForSeconds(2.5f);
			
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// This skips the guide and revive logic and keeps TreeManCount unchanged; it is only started
	/// by KillSelf.
	/// </summary>
	IEnumerator DeadLater()
	{
		transform.GetChild(0).GetComponent<SkeletonAnimation>().state.SetAnimation(0,"dead",false);
		yield return new WaitForSeconds(2.5f);
		GameManager.GetInstance().DeletePlayer(totalid,type);
		Destroy(gameObject);
		
	}
	public void KillSelf()
	{
		StartCoroutine(DeadLater());
	}
	
	void OnTriggerEnter2D(Collider2D collider)
	{
		// 已经死亡
		if (attribute.hp<=0)
			return;
		
		if (collider.CompareTag("Monster"))
		{
			Monster monster=collider.GetComponent<Monster>();
			// The last monster touched is recorded, for Dead's guide check.
			if (monster.id%5==0)
			{
				killbyboss=true;
			}
			else
			{
				killbyboss=false;
			}
			
			if (monster.attribute.hp<=0) // 已经死亡
				return;

			//树人判断t特殊狗狗
			if (type==PlayerType.TREE && attribute.maxhp==1)
			{
				attribute.hp=attribute.maxhp=SkillTotal.GetInstance().GetFinalDamage( monster.attribute.att,type,roleid)*55;
			}
			attribute.hp-= SkillTotal.GetInstance().GetFinalDamage( monster.attribute.att,type,roleid);
			
			
			if (slider)
				slider.SetValue((float)attribute.hp/attribute.maxhp);
			
			
			// Knockback applies only when both sides survive. A monster to the right gives
			// Hit(false).
			if (!monster.Damage(SkillTotal.GetInstance().GetFinalAtt(attribute.att,type,roleid),type)
			    && attribute.hp>0)
			{
				if (collider.transform.position.x >=transform.position.x)
				{
					Hit(false);
				}
				else
				{
					Hit(true);
				}
			}

			if (attribute.hp<=0)
			{
				StartCoroutine(Dead());
			}
			
			
		}
		else if (collider.CompareTag("Door"))
		{
			Door targetdoor=collider.GetComponent<Door>();
			
			// A door with a target either starts a kinematic climb (CLIMBE) or clears its parent
			// Tower and teleports. A door without a target removes the player.
			if (targetdoor.targetTrans)
			{
				if (targetdoor.type==DoorType.CLIMBE)
				{
					targetclimbPos=targetdoor.targetTrans.position;
					climbing=true;
					rigidbody2D.isKinematic=true;
				}
				else
				{
					Tower tower=targetdoor.transform.parent.GetComponent<Tower>();
					GameManager.GetInstance().ClearTower(tower.towernum);
					tower.GameOver();
					transform.position = targetdoor.targetTrans.position;
				}
				checkground=true;
				// Both dir and the x scale follow runleft, so movement and facing stay in step.
				dir=targetdoor.runleft ? Vector3.left:Vector3.right;
				
				rigidbody2D.gravityScale=1;
				transform.localScale=new Vector3(targetdoor.runleft? -1:1,1,1);
			}
			else
			{
				if (type==PlayerType.TREE)
					GameManager.GetInstance().TreeManCount--;
				GameManager.GetInstance().DeletePlayer(totalid,type);
				Destroy(gameObject);
			}
		}
		else if (collider.CompareTag("Wall"))
		{
			// Only the physics velocity is stopped; the transform-based walk in FixedUpdate is
			// unaffected.
			rigidbody2D.velocity=new Vector2(0,rigidbody2D.velocity.y);
		}
		else if (collider.CompareTag("Jump"))
		{
			// Jump pads act only on grounded players that are not falling.
			if (grounded)
			{
				if (rigidbody2D.velocity.y>=0)
				{
					Jump();
				}
			}
		}
		else if (collider.CompareTag("Baoxiang"))
		{
			// 得到crystar
			NoticeRewardUI.GetInstance().Show(true);
			// Towernum 50 gives 1 diamond, 250 gives 2, and 800 or more reaches the cap of 5.
			int count=Mathf.CeilToInt((GameManager.GetInstance().towernum/100+1)/2f);
			if (count==0)
				count=1;
			if (count>5)
				count=5;
			NoticeRewardUI.GetInstance().Refresh(count);
			
			Destroy(collider.gameObject);
			
			GameManager.GetInstance().AddDiamond(count);
		}
	}
}
