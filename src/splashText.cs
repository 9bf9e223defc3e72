using UnityEngine;

public class splashText : MonoBehaviour {
	
	TextMesh text;
	
	public TextMesh shadow;
	public string[] splashes = new string[35];
	
	// Use this for initialization
	void Start () {
		text = GetComponent<TextMesh>();
		text.text = splashes[Random.Range(0, splashes.Length)];
	}
	
	// Update is called once per frame
	void Update () {
		// Size scales with 18 / length, with length clamped to 15-30. For example, 15 characters
		// gives .006 and 30 gives .003, with a small pulse at 6 rad/s.
		text.characterSize = (.005f+Mathf.Sin(Time.fixedTime*6)*.00025f)*18f/Mathf.Clamp(text.text.Length, 15, 30);
		shadow.characterSize = text.characterSize;
		shadow.text = text.text;
	}
}
