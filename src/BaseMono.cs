/*
 * Gives subclasses a frame timer plus empty virtual Unity message methods to override.
 * IsTimeGetTime resets the timer and IsTimeTrigger reports when it has run for a given time. Both
 * calls must pass the same flag, because releaseTime means a different thing in each mode.
 */
using UnityEngine;

public class BaseMono: MonoBehaviour{
	[HideInInspector]
	public float releaseTime;//计时释放器

	/// <summary>
	/// 是否使用Time.time //Time.realtimeSinceStartup
	/// </summary>
	/// true使用Time.realtimeSinceStartup
	public void IsTimeGetTime(bool _isRealtime){

		// In realtime mode releaseTime is a start timestamp. In scaled mode it is an elapsed-time
		// accumulator that starts at zero.
		if (_isRealtime) {
			releaseTime = Time.realtimeSinceStartup;
		} else {
			releaseTime = 0;
		}
	}

	/// <summary>
	/// Determines whether this instance is Time trigger.
	/// </summary>
	/// <returns><c>true</c> if this instance is Time trigger; otherwise, <c>false</c>.</returns>
	public bool IsTimeTrigger(bool _isRealtime,float time){

		if (_isRealtime) {
			if (Time.realtimeSinceStartup - releaseTime >= time) {
				return true;
			}
			return false;
		} else {
			// The accumulator grows only when this is called, so call it once per frame. In
			// realtime mode a reset at 10.0 with time 2 fires from 12.0 on.
			releaseTime+=Time.deltaTime;
			if (releaseTime >= time) {
				return true;
			}
			return false;
		}
	}


	public virtual void Awake(){}
	public virtual void OnEnable(){}
	public virtual void OnDisable(){}
	public virtual void FixedUpdate(){}
	public virtual void Start(){}
	public virtual void OnDestroy(){}
	public virtual void Update () {}	

	public virtual void LateUpdate () {}

	public  virtual void OnTriggerEnter(Collider other){}

	public virtual void OnCollisionEnter(Collision collisionInfo){}

	public virtual void OnTriggerEnter2D (Collider2D c) {}

	public virtual void OnBecameInvisible() {}

	public virtual void  OnDrawGizmos () {}
}
