/*
 * A trigger on an enemy fist that applies the enemy's punches to the player. The collider starts
 * disabled, and a Rigidbody is added if missing so that trigger events can fire.
 * EnemyAI.PerformAnimation enables it during an attack. Entering a non-attacking player plays the
 * enemy's attack sound. Leaving the player applies the reaction clip, the damage and killedBy.
 * hitReactionWait clears the player's isBeingHit after the reaction clip's length and turns the
 * fist off again.
 */
using UnityEngine;
using System.Collections;

public class EnemyFistCollision : MonoBehaviour {
	
	public GameObject parent;
	// Use this for initialization
	void Start ()
	{
		collider.enabled = false;
		if(!GetComponent<Rigidbody>())
			gameObject.AddComponent<Rigidbody>();
		
	}
	
	void OnTriggerExit(Collider hit)
	{
		// No damage is applied while CharacterSpawn on the main camera is showing the round
		// winner.
		if(parent.GetComponent<EnemyAI>().isAttacking() && 
			transform.collider.enabled &&
			!GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().showWinner &&
			hit.gameObject.tag == "Player")
		{
			hit.gameObject.animation.Play(parent.GetComponent<EnemyAI>().hitReactionToPlay);
			hit.gameObject.GetComponent<CharacterControls>().isBeingHit = true;
			// Subtracts the strength that EnemyAI.hitDamage stored for this punch; double-strength
			// combos store twice the default.
			hit.gameObject.GetComponent<Stats>().actualHealth -= parent.GetComponent<Stats>().strength;
			
			if(hit.gameObject.GetComponent<Stats>().actualHealth<= 0)
			{
				hit.gameObject.GetComponent<Stats>().killedBy = this.parent.name;
			}
			
			StartCoroutine(hitReactionWait(hit.gameObject.animation[parent.GetComponent<EnemyAI>().hitReactionToPlay].length,hit.gameObject));
			// Turning the fist off here keeps one swing from hitting more than once.
			collider.enabled = false;
		}
		
		
	}
	
	void OnTriggerEnter(Collider hit)
	{
		// A player who is attacking at that moment takes no sound or reaction wait from this
		// contact.
		if(parent.GetComponent<EnemyAI>().isAttacking() && 
			transform.collider.enabled &&
			hit.gameObject.tag == "Player" 
		   && !hit.gameObject.GetComponent<CharacterControls>().isAttacking
			)
		{
			parent.GetComponent<AudioSource>().Play();
			StartCoroutine(hitReactionWait(hit.gameObject.animation[parent.GetComponent<EnemyAI>().hitReactionToPlay].length,hit.gameObject));
		}
	}
	
	IEnumerator hitReactionWait(float animationLength, GameObject player)
	{
		//wait
		yield return new WaitForSeconds(animationLength);
		player.GetComponent<CharacterControls>().isBeingHit = false;
		collider.enabled = false;
		
	}
}
