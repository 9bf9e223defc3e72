/*
 * Respawns an item box 2 units up, shifted on z by verticalOffset, about 4 seconds after its box
 * is gone. It does not respawn in time trials or with items off.
 */
using UnityEngine;

public class itemBoxCreator : MonoBehaviour {
	public GameObject itemBoxObj;
	GameObject myBox;
	public float verticalOffset = 0;
	/// <summary>
	/// Starting at 3.95 makes the first box appear after about 0.05 s.
	/// </summary>
	float itemBoxRestoreTimer = 3.95f;
	void Update () {
		if(!myBox && GameController.GameMode != GameController.GameModes.TimeTrials && GameController.ItemMode != GameController.ItemModes.None){
			itemBoxRestoreTimer += Time.deltaTime;
			if(itemBoxRestoreTimer >= 4f && GameController.GameMode != GameController.GameModes.TimeTrials){
				itemBoxRestoreTimer = 0;
				var instObj = (GameObject)Instantiate(itemBoxObj, gameObject.transform.position+new Vector3(0, 2, verticalOffset), Quaternion.identity);
				instObj.transform.parent = transform;
				myBox = instObj;
			}
		}
	}
}
