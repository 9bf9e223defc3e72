/*
 * Only a component flagged master copies its version and date into the statics in Awake; each
 * instance with a GUIText shows them as year-month-day in Start.
 */
using UnityEngine;

public class VersionNo : MonoBehaviour {
	
	public static string _v;
	public static int _m;
	public static int _d;
	public static int _y;
	
	public string version;
	public int month;
	public int day;
	public int year;
	public bool master;

	void Awake()
	{
		if (master) {
			_v = version;
			_m = month;
			_d = day;
			_y = year;
		}
	}

	// Use this for initialization
	void Start () {
		if (GetComponent<GUIText>()) GetComponent<GUIText>().text = string.Format("V {0} ({3}-{1}-{2})\n©2014-5 Sample Games", _v, _m, _d, _y);
	}
}
