using UnityEngine;

public class boostTextureScroll : MonoBehaviour {
	float currentOffset = 0f;
	public int boostMat = 1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		currentOffset -= .25f * Time.deltaTime;
		// Wrapping back by one keeps the offset within (-1, 0]; a texture offset of -1 looks the
		// same as 0, so the scroll shows no jump.
		if(currentOffset <= -1){
			currentOffset ++;
		}
		// Index boostMat picks which material slot of the renderer scrolls, so it must be less
		// than the number of materials.
		GetComponent<Renderer>().materials[boostMat].SetTextureOffset("_MainTex", new Vector2(0, currentOffset));
	}
}
