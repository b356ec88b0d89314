/*
 * Per-frame AI for the offline opponent. Start collects the animation clip names and waits
 * timeToWait seconds before setting gameBegan. From then on, Update uses the distances to the
 * player and to home, plus a raycast, to choose between chasing, returning, facing the player,
 * idling and attacking. Attack draws random numbers to pick a punch, stores its damage in
 * Stats.strength and the player's reaction clip in hitReactionToPlay. PerformAnimation then
 * enables the matching fist and holds animationInLoop until waitTime clears it. EnemyFistCollision
 * reads these fields to apply the hit.
 */
using UnityEngine;
using System.Collections;

public class EnemyAI : MonoBehaviour
{
	public bool isBeingHit;
	public GameObject raycastObject;
	private float speed = 100;  //the speed of the enemy
	private int timeToWait = 1;  //the time to wait before the game starts
	/// <summary>
	/// The distances are world units compared with Vector3.Distance against the player and home
	/// positions.
	/// </summary>
	private int awayfromplayer = 750;  //how close does he need to be to the player
	private int awayfromhome = 1500;	//how far away from his 'home' can he go
	private float closetohome = 2;	//how close to home does our AI character have to be before he faces the player
	
	public string animationInLoop = string.Empty;
	public string hitReactionToPlay = string.Empty;
	
	public bool gameBegan;
	
	public GameObject player;
	
	public GameObject home;
	
	public Transform lookplayer;
	public Transform lookhome;
	
	public bool otherObjectHit;
	
	public RaycastHit objectHit;
	
	int leftPunch;
	int rightPunch;
	
	int animationArraySize;
	public string[] ani_names;
	
	public AudioClip[] soundEffects;
	
	void Start()
	{
		// ani_names follows the Animation component's enumeration order. Index 0 plays at rest and
		// after attacks, 1 while moving, 2 to 5 for attacks, and 6 to 10 for player hit reactions,
		// so at least 11 clips are needed.
		animationArraySize = animation.GetClipCount();
		ani_names = new string[animationArraySize];
		
		int i = 0;
		foreach (AnimationState state in animation)
		{
			ani_names[i++] = state.name;
		}
		
		animation.Play(ani_names[0]);
		StartCoroutine(initialWaitTime());
		
		
		// updateVariablesAfterSpawn sets home again from the same parent.
		home = transform.parent.gameObject;
	}
	
	public void updateVariablesAfterSpawn()
	{
		home = transform.parent.gameObject;
		// A path lookup by name, so with the name "Enemy" it finds the child "Enemy/raycast
		// object".
		raycastObject = GameObject.Find(transform.name + "/raycast object");
		player = GameObject.FindWithTag("Player");
		lookplayer = player.transform;
		lookhome = transform.parent;
		// atTarget casts along this object's local back axis, so this rotation decides where the
		// ray points.
		raycastObject.transform.rotation = Quaternion.Euler(0,180,0);
	}
	
	void Update()
	{
		if(!player)
			player = GameObject.FindWithTag("Player");
		if(gameBegan)
		{
			// Chases only while within 750 of the player, not past 1500 from home, not already in
			// ray contact, not attacking, and while the player's collider is enabled.
			if(!tooFarAway() && !atTarget() && nearTarget () && !isAttacking() && player.collider.enabled)
			{
				moveTowardsTarget();
			}
			
			// Returns home when the player is out of range, or when the player's collider is
			// disabled, until within 2 units of home.
			if((!nearTarget () && !nearHome() && !isAttacking()) || (!player.collider.enabled && !nearHome()))
			{
				moveTowardsHome();
			}
			
			if(nearHome())
			{
				//look towards the player
				facePlayer();
			}
			if(atTarget() && !isAttacking())
			{
				Attack();
			
	     	}
			// && binds tighter than ||, so this means either (not attacking, player out of range,
			// and at home) or (too far from home and not attacking).
			if(!isAttacking() && (!nearTarget() && nearHome()) || tooFarAway() && !isAttacking())
			{
				animation.CrossFade(ani_names[0]);
			}

		}
	}
	
	void moveTowardsHome()
	{
		otherObjectHit = false;
		//play move animation, staring towards target now
		animation.CrossFade(ani_names[1]);
				
		//move towards his home
		Vector3 direction = (transform.position - home.transform.position).normalized;
		// direction points from home to the enemy, so negating it moves toward home at 100 units
		// per second.
		transform.Translate(-direction * speed * Time.deltaTime, Space.World);
		faceHome();
	}
	
	public bool isAttacking()
	{
		// An empty animationInLoop means no attack is running; PerformAnimation sets it and
		// waitTime clears it.
		if(animationInLoop == string.Empty)
			return false;
		
		return true;
	}
	
	void Attack()
	{
		if(!player.GetComponent<CharacterControls>().isBeingHit)
		{
			// Evaluated every frame, so each probability is per frame. rand above 0.99 (about 1%)
			// gives attack 2; 0.98 to 0.99 gives attack 3. The rand ranges do not overlap, so at
			// most one branch fires per frame, and values of exactly 0.99, 0.98 or 0.975 fire
			// none.
			float rand = Random.value;
			float rand2 = Random.value;
			
			if(rand > 0.99)
			{	
					// The reaction clip depends on the player's originalName. Any other name keeps
					// the previous reaction.
					if(player.GetComponent<OriginalGameObjectName>().originalName == "Cyborg"){
					hitReactionToPlay = ani_names[9];	
				}
				if(player.GetComponent<OriginalGameObjectName>().originalName == "Lion"){
					hitReactionToPlay = ani_names[6];	
				}
				audio.clip = soundEffects[0];
				// Sets strength rather than subtracting anything; EnemyFistCollision later
				// subtracts it from the player's health.
				hitDamage(GetComponent<Stats>().defaultStrength);	
				PerformAnimation(2);
			
				leftPunch ++;
				
			} 
			
			if(rand < 0.99 && rand > 0.98)
			{	
					if(player.GetComponent<OriginalGameObjectName>().originalName == "Cyborg"){
							hitReactionToPlay = ani_names[8];	
						}
					if(player.GetComponent<OriginalGameObjectName>().originalName == "Lion"){
						hitReactionToPlay = ani_names[7];	
					}
					audio.clip = soundEffects[1];
					hitDamage(GetComponent<Stats>().defaultStrength);	
					PerformAnimation(3);
						
					rightPunch ++;
				} 
			
			// After three attack-3 punches, rand below 0.975 and rand2 above 0.97 (about 2.9% per
			// frame) gives a double-strength combo and resets the counter.
			if(rightPunch >= 3 && rand < 0.975 && rand2 > 0.97)
			{			
						if(player.GetComponent<OriginalGameObjectName>().originalName == "Cyborg"){
							hitReactionToPlay = ani_names[10];	
						}
						if(player.GetComponent<OriginalGameObjectName>().originalName == "Lion"){
							hitReactionToPlay = ani_names[6];	
						}
						audio.clip = soundEffects[2];
						hitDamage(GetComponent<Stats>().defaultStrength * 2);	
						PerformAnimation(4);
						
						rightPunch = 0;	
			} 
			
			// After three attack-2 punches, rand between 0.975 and 0.98 (about 0.5%) gives the
			// other double-strength combo.
			if(leftPunch >= 3 && rand < 0.98 && rand > 0.975)
			{
						
						if(player.GetComponent<OriginalGameObjectName>().originalName == "Cyborg"){
							hitReactionToPlay = ani_names[10];	
						}
						if(player.GetComponent<OriginalGameObjectName>().originalName == "Lion"){
							hitReactionToPlay = ani_names[6];	
						}
						audio.clip = soundEffects[3];
						hitDamage(GetComponent<Stats>().defaultStrength * 2);	
						PerformAnimation(5);
						leftPunch = 0;	
				}
		}
	}
	
	[RPC]
	void PerformAnimation(int animationToPlay)
	{
		// A clip name starting with "Left" or "Right" decides which fist collider is turned on.
		EnableFistColliders(ani_names[animationToPlay]);
		animation.CrossFade(ani_names[animationToPlay]);
		animationInLoop = ani_names[animationToPlay];
		StartCoroutine(waitTime(animation[ani_names[animationToPlay]].length));
	}
	
	IEnumerator waitTime(float animationTime)
	{
		// Example with a 1 s clip: the enemy fades back to clip 0 after 0.8 s, and animationInLoop
		// is cleared after a further 0.2 to 0.25 s.
		yield return new WaitForSeconds(animationTime*0.8f);
		animation.CrossFade(ani_names[0]);
		float randomTimeAfterAttack = Random.Range(0,0.05f);
		yield return new WaitForSeconds(animationTime*0.2f+randomTimeAfterAttack);
		animationInLoop = string.Empty;
	}
	
	void EnableFistColliders(string animationName)
	{
		if(animationName.StartsWith("Left"))
		{
			GetComponent<CharacterHands>().leftHand.collider.enabled = true;
		}
		else if(animationName.StartsWith("Right"))
		{
			GetComponent<CharacterHands>().rightHand.collider.enabled = true;
		}
	}
	
	IEnumerator animationLength(float animationTime)
	{
		//wait until animation time is more than 80%
		yield return new WaitForSeconds(animationTime*0.8f);
		//change idle animation to a 'ending' animation
		animation.CrossFade(ani_names[0]);
		float randomTimeAfterAttack = Random.Range(0f,0.5f);
		//do nothing for animationTime
		yield return new WaitForSeconds(animationTime);
		yield return new WaitForSeconds(animationTime*0.2f+randomTimeAfterAttack);
	}
	
	void DetermineWhichMoveToPlay()
	{
	}
	
	IEnumerator initialWaitTime()
	{
		yield return new WaitForSeconds(timeToWait);
		// Update does nothing until this point.
		gameBegan = true;
		player = GameObject.FindWithTag("Player");
	}
	
	public bool atTarget()
	{
		// Any collider within 50 units along the ray counts, not only the player.
		Vector3 fwd = raycastObject.transform.TransformDirection(Vector3.back); 
		
		Debug.DrawRay(raycastObject.transform.position, fwd * 50, Color.red);
		
		if (Physics.Raycast(raycastObject.transform.position, fwd, out objectHit, 50))
		{
			return true;
		}
		return false;
	}
	
	public bool tooFarAway()
	{
		if(Vector3.Distance(transform.position,home.transform.position) > awayfromhome)
			return true;
		
		return false;
	}
	
	void moveTowardsTarget()
	{
		if(!atTarget())
		{
			//play move animation, staring towards target now
			animation.CrossFade(ani_names[1]);
			//move towards the player
			Vector3 direction = (transform.position - player.transform.position).normalized;
			transform.Translate(-direction * speed * Time.deltaTime, Space.World);
			//point towards the player
			facePlayer();
		}
	}
	public void facePlayer()
	{
		transform.LookAt(lookplayer);
	}
	
	public void faceHome()
	{
		transform.LookAt(lookhome);	
	}
	
	bool nearTarget()
	{
		if(Vector3.Distance(transform.position,player.transform.position) < awayfromplayer)
			return true;
		
		return false;
	}
	bool nearHome()
	{
		if(Vector3.Distance(transform.position,home.transform.position) < closetohome)
			return true;
		
		return false;
	}
	
	void hitDamage(int damage)
	{
		GetComponent<Stats>().strength = damage;
	}
}
