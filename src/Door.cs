/*
 * Marks a trigger that Player reads for its kind, destination and run direction.
 */
using UnityEngine;

public enum DoorType
{
	DOWN,TELEPORT,CLIMBE
}

public class Door : MonoBehaviour {
	
	public DoorType type;
	public Transform targetTrans;
	public bool runleft=true;
}
