/*
 * Waypoint with order 0 stores its GameObject in the static finishLine.
 */
using UnityEngine;

public class AIwaypointController : MonoBehaviour {
	
	public float radius = 5;
	public byte order;
	public byte trackID;
	
	public static GameObject finishLine;
	
	void Start()
	{
		if (order == 0) finishLine = gameObject;
	}
}
