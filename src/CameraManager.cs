/*
 * Moves one shared camera transform toward a target set by RefreshPos; Init must run first,
 * hooking FixedUpdate into the transform's MonoComponent.
 */
using UnityEngine;

public class CameraManager
{

	public Vector3 targetpos;
	Transform transform;
	private static CameraManager _instance;
	public CameraManager()
	{

	}

	public static CameraManager GetInstance()
	{

		if (_instance == null)
		{

			_instance = new CameraManager();
		}

		return _instance;
	}

	public void Init(Transform t)
	{

		transform = t;
		MonoComponent comp = t.GetComponent<MonoComponent>();
		comp.OnFixedUpdate = FixedUpdate;
	}

	private void FixedUpdate()
	{

		// Converting to Vector2 drops z, so only the x and y gaps count.
		float distance = Vector2.Distance(transform.position, targetpos);
		if (distance > 0.1f)
		{
			// Speed shrinks with distance: at 6 units away, the camera moves 2 units per second.
			float speed = distance / 3;

			Vector3 dir = (targetpos - transform.position).normalized;
			transform.position += dir * Time.deltaTime * speed;
		}
	}

	public void RefreshPos(int x,bool instant)
	{
		targetpos = new Vector3(x, 0f, -11f);
		if (instant)
		{

			transform.position = targetpos;
		}
	}
}
