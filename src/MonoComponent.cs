/*
 * Exposes Unity's frame, physics, trigger, visibility and gizmo callbacks as public delegates, so
 * other code can attach behaviour without subclassing, and adds delayed calls run as coroutines.
 * Each override runs the base version first, then the attached delegate if there is one.
 */
using UnityEngine;
using System.Collections;
using System;

public class MonoComponent : BaseMono
{
    public System.Action OnFixedUpdate;
    public System.Action OnUpdate;
    public System.Action OnGizmos;
    public Action BecameInvisible;
    public System.Action<Collider2D> TriggerEnter2D;

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (OnFixedUpdate != null)
        {
            OnFixedUpdate();
        }
    }

    public override void Update()
    {
        base.Update();
        if (OnUpdate != null)
        {
            OnUpdate();
        }
    }

    // Triggers on Collider2D
    public override void OnTriggerEnter2D(Collider2D c)
    {
        base.OnTriggerEnter2D(c);
        if (TriggerEnter2D != null)
        {
            TriggerEnter2D(c);
        }
    }

    public override void OnBecameInvisible()
    {
        base.OnBecameInvisible();
        if (this.BecameInvisible != null)
        {
            BecameInvisible();
        }
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        if (OnGizmos != null)
        {
            OnGizmos();
        }
    }

    /// <summary>
    /// Passes null as the argument, so method receives null when it runs.
    /// </summary>
    public void StartCoroutine(float time, Action<object> method)
    {
        StartCoroutine(WaitForSecondsCoroutineParam(time, method, null));
    }

    public void StartCoroutine(float time, Action<object> method, object param)
    {
        StartCoroutine(WaitForSecondsCoroutineParam(time, method, param));
    }

    /// <summary>
    /// A time of exactly 0 waits only until the end of the current frame. Any other value waits
    /// that many seconds of scaled game time before method is called with param.
    /// </summary>
    IEnumerator WaitForSecondsCoroutineParam(float time, Action<object> method, object param)
    {
        if (time == 0)
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            yield return new WaitForSeconds(time);
        }

        method(param);
    }
}
