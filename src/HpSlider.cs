using UnityEngine;

/// <summary>
/// HP bar of a unit: stays on its anchor every frame and shows the hp share (0..1) as the width of
/// its "fill" child. It goes away with the anchor.
/// </summary>
public class HpSlider : MonoBehaviour
{
	public Transform target;
	public float value = 1f;

	void LateUpdate()
	{
		if (target) {
			transform.position = target.position;
		} else {
			Destroy(gameObject);
		}
	}

	public void SetValue(float v)
	{
		value = Mathf.Clamp01(v);
		transform.FindChild("fill").localScale = new Vector3(value, 1, 1);
	}
}
