/*
 * The bomb explodes after a random 3 to 5 seconds, or at once on touching an item or kart, leaving
 * a pale yellow explosion credited to its holder's owner.
 */
using UnityEngine;

public class bombControl : MonoBehaviour {
	float timer;
	public GameObject explosionPrefab;
	void Awake () {
		timer = Random.Range(3f, 5f);
	}
	void Update () {
		timer -= Time.deltaTime;
		if(timer <= 0){
			Explode();
		}
	}
	public void Explode(){
		GameObject effect = Instantiate(explosionPrefab, transform.position, Quaternion.identity) as GameObject;
		effect.GetComponent<explosionControl>().explColor = new Color(1, 1, 0.7f);
		effect.GetComponent<explosionControl>().owner = GetComponent<itemHolding>().owner;
		Destroy(gameObject);
	}
	void OnCollisionEnter(Collision col){
		if(col.gameObject.tag == "Items" || col.gameObject.tag == "Kart"){
			Explode();
		}
	}
}
