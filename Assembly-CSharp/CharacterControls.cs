/*
 * Runs one fighting character: each frame it finds the opponent, walks toward or away from it
 * while the on-screen Towards or Away button is held, and otherwise cross-fades back to the first
 * clip. OnGUI draws the movement and punch buttons. A punch picks the opponent's reaction clip
 * name, sets this character's Stats strength, and plays the attack either locally through
 * PerformAnimation or on every peer through RPCs. The isAttacking flag links these paths: an
 * attack sets it, the waitTime coroutine clears it near the clip's end, and while it is true
 * movement and new punches are blocked.
 */
using UnityEngine;
using System.Collections;

public class CharacterControls : MonoBehaviour{

	public bool markerFound;

	/// <summary>
	/// Set by PerformAnimation and PerformNetworkAnimations and cleared by waitTime; Update and
	/// OnGUI read it to block movement and punches.
	/// </summary>
	public bool isAttacking = false;
	/// <summary>
	/// Blocks every punch button while true; this class only reads it.
	/// </summary>
	public bool isBeingHit = false;

	public GameObject enemy;
	/// <summary>
	/// Written by OnGUI on each GUI event and read by Update, so movement lasts only as long as the
	/// button is held.
	/// </summary>
	bool towardspressed = false, awaypressed = false;
	/// <summary>
	/// World units per second used by both move methods.
	/// </summary>
	float speed = 120.0f;
	public GameObject home,away;
	public GameObject cyborg, lion;
	public GUISkin gameSkin;
	/// <summary>
	/// Horizontal limit around home's x that nearHome and awayhome test against.
	/// </summary>
	float closetohome = 400.0f;
	/// <summary>
	/// Each single punch adds one, and the heavy button on that side appears at 3 and resets its
	/// counter to 0 when used.
	/// </summary>
	private int leftPunch = 0, rightPunch = 0;
	public string hitReactionToPlay = "";
	public float hitReactionSpeed = 2f;
	
	private int animationArraySize;
	/// <summary>
	/// Clip names in the Animation component's order: index 0 is played when nothing else is, 1
	/// while moving, and 2 to 5 label and drive the four attack buttons; the opponent's 6, 8, 9 and
	/// 10 are read as reaction names.
	/// </summary>
	public string[] ani_names;
	
	public GameObject raycastObject;
	public AudioClip[] soundEffects;

	// Use this for initialization
	void Start () {		

		// The component needs at least one clip, because ani_names[0] is played right away.
		animationArraySize = animation.GetClipCount ();
		ani_names = new string[animationArraySize];
		int i = 0;
		foreach (AnimationState state in animation) {
			ani_names[i] = state.name;
			i++;
		}
		
		animation.Play (ani_names[0]);
		// The parent object is the reference point for the nearHome and awayhome limits.
		home = transform.parent.gameObject;		
	}
	
	// Update is called once per frame
	void Update () {

		// Offline, the opponent is the object tagged Enemy; online, an owner matching the first
		// network player takes CharacterSpawn's clientCharacter, and one matching the second takes
		// serverCharacter.
		if (!enemy) {
			if (Network.peerType == NetworkPeerType.Disconnected) {
				enemy = GameObject.FindWithTag("Enemy");
			} else {
				if (networkView.owner == GUImenu.networkPlayers[0]) {
					enemy = GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().clientCharacter;			
				}
				if (networkView.owner == GUImenu.networkPlayers[1]) {
					enemy = GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().serverCharacter;			
				}
			}
		}
			
		// Towards wins over Away; an attack in progress freezes movement and also stops the
		// fallback to clip 0.
		if (moveTowardsPressed () && !isAttacking) {
			moveTowardsEnemy();		
		} else if (moveAwayPressed () && !isAttacking) {
			moveAwayFromEnemy();
		} else if (!isAttacking) {
			animation.CrossFade (ani_names[0]);		
		}
		
		//Should be here so when the away object spawns it will be asigned.
		if (!away)
			away = transform.root.Find("LookAwayHolder").Find("LookAway").gameObject;
	}

	void OnGUI(){
		GUI.skin = gameSkin;
		// Controls are drawn only while this character's collider is enabled and CharacterSpawn is
		// not showing a winner.
		if (GetComponent<Collider>().enabled && !GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().showWinner) {
			if (GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().showWinner == false) {

				// Only the owner of this network view draws controls, or any copy when offline.
				if (networkView.isMine || Network.peerType == NetworkPeerType.Disconnected) {

					if (enemy) {
						transform.LookAt (enemy.transform);
					}

					if (!GameObject.FindWithTag("MainCamera").GetComponent<CharacterSpawn>().showWinner) {
					// Buttons for moving towards or away from the enemy.
					if(GUI.RepeatButton(new Rect(Screen.width * 0.125f, Screen.height * 0.8f, Screen.width * 0.125f, Screen.height * 0.1f), "Towards")){
						// RepeatButton returns true on each event while held. Walking toward the
						// opponent needs the character inside the home limit and nothing hit by
						// the forward ray.
						if(nearHome() && !atTarget() && !isAttacking){
							//Changes to handle with Multyplayer.
							if (Network.peerType == NetworkPeerType.Disconnected){
								animation.Play (ani_names[1]);
							} 
							else 
							{
								// Plays clip 1 on this character's copy on every peer, found by
								// its name.
								networkView.RPC("PerformNetworkWalking", RPCMode.All, transform.name, 1);
							}
							towardspressed = true;
							transform.LookAt (enemy.transform);
						}
						else{
							towardspressed = false;
						}
					}
					else{
						towardspressed = false;
					}
					if(GUI.RepeatButton(new Rect(Screen.width * 0f, Screen.height * 0.8f, Screen.width * 0.125f, Screen.height * 0.1f), "Away")){
								// Walking away faces the away marker instead of the opponent.
								if(awayhome() && !isAttacking){
								//Changes to handle with Multyplayer.
							if (Network.peerType == NetworkPeerType.Disconnected){
									animation.Play (ani_names[1]);
								} 
								else 
								{
									networkView.RPC("PerformNetworkWalking", RPCMode.All, transform.name, 1);
								}
									awaypressed = true;
									transform.LookAt (away.transform);
								}
								else{
									awaypressed = false;
								}
							}
							else{
								awaypressed = false;
							}
						}

					// Buttons for hit reaction animations

					//  Hit reaction left
					if ( GUI.Button (new Rect(Screen.width * 0.7f, Screen.height * 0.7f, Screen.width * 0.15f, Screen.height * 0.15f), ani_names[2])  && ! isBeingHit && !isAttacking){
						// If both the opponent's CharacterControls and EnemyAI are enabled,
						// EnemyAI's name is kept because it is assigned last. Cyborg uses index 9
						// and Lion index 6.
						hitReactionSpeed = 2f;
						if (enemy.GetComponent<OriginalGameObjectName>().originalName == "Cyborg"){
							if (enemy.GetComponent<CharacterControls>().enabled)
								hitReactionToPlay = enemy.GetComponent<CharacterControls>().ani_names[9];
							if (enemy.GetComponent<EnemyAI>().enabled)
								hitReactionToPlay = enemy.GetComponent<EnemyAI>().ani_names[9];
						}
						if (enemy.GetComponent<OriginalGameObjectName>().originalName == "Lion")
						{
							if (enemy.GetComponent<CharacterControls>().enabled)
								hitReactionToPlay = enemy.GetComponent<CharacterControls>().ani_names[6];
							if (enemy.GetComponent<EnemyAI>().enabled)
								hitReactionToPlay = enemy.GetComponent<EnemyAI>().ani_names[6];
						}
						// Single punches set strength to the default; heavy ones double it.
						hitDamage(this.GetComponent<Stats>().defaultStrength);
						if (Network.peerType != NetworkPeerType.Disconnected)
						{					
							// Sound 0 and attack clip 2 are applied on all peers.
							networkView.RPC ("AssignNetworkSounds", RPCMode.All, 0);
							networkView.RPC ("PerformNetworkAnimations", RPCMode.All, gameObject.name, 2, hitReactionSpeed);
						}
						else
						{
							// Offline, the sound clip is assigned and the attack runs locally.
							audio.clip = soundEffects[0];
							PerformAnimation(gameObject.name, 2, hitReactionSpeed);
						}
						leftPunch++;
					}

					// Hit reaction right
					if (GUI.Button (new Rect (Screen.width * 0.85f, Screen.height * 0.7f, Screen.width * 0.15f, Screen.height * 0.15f), ani_names [3]) && !isBeingHit && !isAttacking) {
						// The right punch uses reaction index 8 for Cyborg, sound 1 and attack
						// clip 3.
						hitReactionSpeed = 2f;
						if (enemy.GetComponent<OriginalGameObjectName>().originalName == "Cyborg"){
							if (enemy.GetComponent<CharacterControls>().enabled)
								hitReactionToPlay = enemy.GetComponent<CharacterControls>().ani_names[8];
							if (enemy.GetComponent<EnemyAI>().enabled)
								hitReactionToPlay = enemy.GetComponent<EnemyAI>().ani_names[8];
						}
						if (enemy.GetComponent<OriginalGameObjectName>().originalName == "Lion")
						{
							if (enemy.GetComponent<CharacterControls>().enabled)
								hitReactionToPlay = enemy.GetComponent<CharacterControls>().ani_names[6];
							if (enemy.GetComponent<EnemyAI>().enabled)
								hitReactionToPlay = enemy.GetComponent<EnemyAI>().ani_names[6];
						}
						
						hitDamage(this.GetComponent<Stats>().defaultStrength);
						if (Network.peerType != NetworkPeerType.Disconnected)
						{
							networkView.RPC ("AssignNetworkSounds", RPCMode.All, 1);
							networkView.RPC ("PerformNetworkAnimations", RPCMode.All, gameObject.name, 3, hitReactionSpeed);
						}
						else
						{
							audio.clip = soundEffects[1];
							PerformAnimation(gameObject.name, 3, hitReactionSpeed);
						}
						rightPunch++;
					}

					//Attack reaction Left
					if (leftPunch >= 3) {
						// Heavy left is offered after three left punches; the checks are repeated
						// here because the button is tested before them.
						if (GUI.Button (new Rect (Screen.width * 0.7f, Screen.height * 0.85f, Screen.width * 0.15f, Screen.height * 0.15f), ani_names [4])){
							hitReactionSpeed = 2f;
							if (!isBeingHit && !isAttacking && leftPunch >= 3) {
								if (enemy.GetComponent<OriginalGameObjectName>().originalName == "Cyborg"){
									if (enemy.GetComponent<CharacterControls>().enabled)
										hitReactionToPlay = enemy.GetComponent<CharacterControls>().ani_names[10];
									if (enemy.GetComponent<EnemyAI>().enabled)
										hitReactionToPlay = enemy.GetComponent<EnemyAI>().ani_names[10];
								}
								if (enemy.GetComponent<OriginalGameObjectName>().originalName == "Lion")
								{
									if (enemy.GetComponent<CharacterControls>().enabled)
										hitReactionToPlay = enemy.GetComponent<CharacterControls>().ani_names[6];
									if (enemy.GetComponent<EnemyAI>().enabled)
										hitReactionToPlay = enemy.GetComponent<EnemyAI>().ani_names[6];
								}
								
								hitDamage(this.GetComponent<Stats>().defaultStrength*2);
								if (Network.peerType != NetworkPeerType.Disconnected)
								{
									networkView.RPC ("AssignNetworkSounds", RPCMode.All, 2);
									networkView.RPC ("PerformNetworkAnimations", RPCMode.All, gameObject.name, 4, hitReactionSpeed);
								}
								else
								{
									audio.clip = soundEffects[2];
									PerformAnimation(gameObject.name, 4, hitReactionSpeed);
								}
								leftPunch = 0;
							}
						}
					} else {
						// Countdown label: after one left punch it reads "Available in" and 2;
						// clicking it does nothing.
						if (GUI.Button (new Rect (Screen.width * 0.7f, Screen.height * 0.85f, Screen.width * 0.15f, Screen.height * 0.15f), "Available in\n" + (-leftPunch + 3) )) {

						}
					}

					//Attack reaction Right
					if (rightPunch >= 3) {
						// Heavy right mirrors heavy left with attack clip 5 and its own counter.
						if (GUI.Button (new Rect (Screen.width * 0.85f, Screen.height * 0.85f, Screen.width * 0.15f, Screen.height * 0.15f), ani_names [5])) {
							hitReactionSpeed = 2f;
							if (!isBeingHit && !isAttacking && rightPunch >= 3) {
								if (enemy.GetComponent<OriginalGameObjectName>().originalName == "Cyborg"){
									if (enemy.GetComponent<CharacterControls>().enabled)
										hitReactionToPlay = enemy.GetComponent<CharacterControls>().ani_names[10];
									if (enemy.GetComponent<EnemyAI>().enabled)
										hitReactionToPlay = enemy.GetComponent<EnemyAI>().ani_names[10];
								}
								if (enemy.GetComponent<OriginalGameObjectName>().originalName == "Lion")
								{
									if (enemy.GetComponent<CharacterControls>().enabled)
										hitReactionToPlay = enemy.GetComponent<CharacterControls>().ani_names[6];
									if (enemy.GetComponent<EnemyAI>().enabled)
										hitReactionToPlay = enemy.GetComponent<EnemyAI>().ani_names[6];
								}
								
								hitDamage(this.GetComponent<Stats>().defaultStrength*2);
								if (Network.peerType != NetworkPeerType.Disconnected)
								{
									networkView.RPC ("AssignNetworkSounds", RPCMode.All, 2);
									networkView.RPC ("PerformNetworkAnimations", RPCMode.All, gameObject.name, 5, hitReactionSpeed);
								}
								else
								{
									audio.clip = soundEffects[2];
									PerformAnimation(gameObject.name, 5, hitReactionSpeed);
								}
								rightPunch = 0;
							}
						}
					} else {
						// Same countdown as the left side, driven by rightPunch.
						if (GUI.Button (new Rect (Screen.width * 0.85f, Screen.height * 0.85f, Screen.width * 0.15f, Screen.height * 0.15f), "Available in\n" + (-rightPunch + 3) )) {

						}
					}
				}
			}
		}
	}

	[RPC] void AssignNetworkSounds(int soundNumber)
	{
		// Picks from soundEffects by the sent index on each peer's copy.
		GetComponent<AudioSource>().clip = soundEffects[soundNumber];
	}

	//Function to activate character animations.
	void PerformAnimation(string name, int animationToPlay, float hitReactionSpeedAnimation)
	{
		// Clip names starting with Left or Right turn on that hand's collider. The clip speed
		// comes from the hitReactionSpeed field, and the parameter goes only to waitTime.
		EnableFistColliders(ani_names[animationToPlay]);
		isAttacking = true;	
		animation[ani_names[animationToPlay]].speed = hitReactionSpeed;
		animation.CrossFade( ani_names[animationToPlay] );
		// With a 1 s clip and speed 2, waitTime cross-fades to clip 0 after 0.4 s and clears
		// isAttacking about 0.1 to 0.15 s later.
		StartCoroutine(waitTime(animation[ani_names[animationToPlay]].length, name, hitReactionSpeedAnimation));
	}


	//Network handling of walking
	[RPC] void PerformNetworkWalking(string characterName, int AnimationNumberToPlay)
	{
		// The character is looked up by name, while the clip name comes from this component's
		// ani_names.
		GameObject character = GameObject.Find(characterName);
		character.animation.Play(ani_names[AnimationNumberToPlay]);
	}


	//Function to activate network character animations.
	[RPC] void PerformNetworkAnimations(string characterName, int AnimationNumberToPlay, float hitReactionSpeedNetwork)
	{		
		GameObject character = GameObject.Find(characterName);
		EnableFistColliders(ani_names[AnimationNumberToPlay]);
		character.GetComponent<CharacterControls>().isAttacking = true;
		// Attack clips 4 and 5 give twice the default strength, and clips 2 and 3 give the
		// default.
		character.GetComponent<Stats>().strength = character.GetComponent<Stats>().defaultStrength * (AnimationNumberToPlay >= 4 ? 2 : 1);
		character.animation[ani_names[AnimationNumberToPlay]].speed = hitReactionSpeedNetwork;
		character.animation.CrossFade( ani_names[AnimationNumberToPlay] );
		print (character.animation.IsPlaying(ani_names[AnimationNumberToPlay]));
		// The wait length is taken from this object's clip, not from the named character's.
		StartCoroutine(waitTime(animation[ani_names[AnimationNumberToPlay]].length, characterName, hitReactionSpeedNetwork));
	}

	/// <summary>
	/// Public so spawning code can refresh home, the child named "raycast object" and the
	/// Enemy-tagged opponent.
	/// </summary>
	public void updateVariablesAfterSpawn(){
		home = transform.parent.gameObject;
		raycastObject = GameObject.Find(transform.name + "/raycast object");
		enemy = GameObject.FindWithTag("Enemy");
	}

	void EnableFistColliders(string animationName)
	{
		// Names with neither prefix enable no collider; nothing here turns the colliders off
		// again.
		if (animationName.StartsWith("Left")) 
		{
			GetComponent<CharacterHands>().leftHand.GetComponent<Collider>().enabled = true;
		}
		if (animationName.StartsWith ("Right")) 
		{
			GetComponent<CharacterHands>().rightHand.GetComponent<Collider>().enabled = true;
		}
	}

	// This function is responsible for disables the attacking proporty when the animation ends.
	//Movement Functions.
	[RPC] IEnumerator waitTime(float animationTime, string character, float hitReactionSpeedWaitTime)
	{
		print ("starting co routine");
		// The character is found once, before the waits, and both waits are divided by the speed
		// so faster clips end sooner.
		GameObject actualCharacter = GameObject.Find(character);
		yield return new WaitForSeconds((animationTime * 0.8f) / hitReactionSpeedWaitTime);
		actualCharacter.animation.CrossFade (ani_names[0]);
		// Adds 0 to 0.05 s before the flag clears.
		float randomTimeAfterAttack = Random.Range(0f, 0.05f);
		yield return new WaitForSeconds((animationTime * 0.2f) / hitReactionSpeedWaitTime + randomTimeAfterAttack);
		// Clearing the flag on the named character reopens movement and punches for it.
		actualCharacter.GetComponent<CharacterControls>().isAttacking = false;
		print (actualCharacter.GetComponent<CharacterControls>().isAttacking);
	}
	
	void moveTowardsEnemy(){
		animation.CrossFade (ani_names[1]);
		// The vector points from the opponent to this character, so it is negated to close in; at
		// 120 units/s and 60 fps that is 2 units per frame.
		var moveDirection = (transform.position - enemy.transform.position).normalized;
		transform.Translate(-moveDirection * speed * Time.deltaTime, Space.World);
	}
	
	void moveAwayFromEnemy(){
		animation.CrossFade (ani_names[1]);
		var moveDirection = (transform.position - enemy.transform.position).normalized;
		transform.Translate(moveDirection * speed * Time.deltaTime, Space.World);
	}
	
	bool moveTowardsPressed(){
		if (towardspressed)
			return true;
		return false;
	}
	
	bool moveAwayPressed(){
		if (awaypressed)
			return true;
		return false;
	}

	bool nearHome(){
		// True while x < home.x + 400: with home at 0, x = 350 gives -350 > -400 (true), and x =
		// 450 gives false.
		if (home.transform.position.x - transform.position.x > -closetohome){
			return true;
		}
		return false;
	}

	bool awayhome(){
		// True while x > home.x - 400: with home at 0, x = -450 gives 450, which is not below 400,
		// so the result is false.
		if (home.transform.position.x - transform.position.x < closetohome){
			return true;
		}
		return false;
	}
	//Raycast
	public bool atTarget(){
		RaycastHit hit;
		Vector3 fwd = raycastObject.transform.TransformDirection(Vector3.forward);
		Debug.DrawRay(raycastObject.transform.position, fwd * 50, Color.green);
		// Any collider within 50 units along raycastObject's forward axis counts as reached; the
		// ray is only drawn for debugging.
		if(Physics.Raycast (raycastObject.transform.position, fwd, out hit, 50.0f)){
			return true;
		}
		return false;
	}

	void hitDamage(int damage){
		// Replaces strength with the given value rather than subtracting from it.
		this.GetComponent<Stats>().strength = damage;
	}
}
