using UnityEngine;

/// <summary>
/// Base of the UI panels: the panel's root transform, shown and hidden with Show.
/// </summary>
public class PanelBase
{
	public Transform transform;

	public virtual void Show(bool b)
	{
		transform.gameObject.SetActive(b);
	}
}
