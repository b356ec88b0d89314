using UnityEngine;

[System.Serializable]
public class EnemyController: MonoBehaviour
{
	public float speed;
	public float awayfrom;
	public GameObject currentTarget;

	public EnemyController()
	{
		// Constructor values seed the fields; values set on the component in the Inspector replace
		// them after construction.
		speed = 2.5f;
		awayfrom = 5;
	}

	// Update is called once per frame
	public virtual void Update()
	{
		// if there's no target, check if anyone is near by
		if(currentTarget == null)
		{
			// A target, once set, is kept until it becomes null; it is never re-picked while
			// alive.
			currentTarget = isNearTarget();
		}
		// if we aren't at the target, move towards it
		if(currentTarget != null)
		{
			if(!atTarget(currentTarget) && !isDying())
			{
				moveTowardsTarget(currentTarget);
			}
			// otherwise, we are at the target
			if(atTarget(currentTarget) && !isDying() && !isDefending() && !isAttacking())
			{
				// play attack animation
				startAttack();
			}
		}
	}

	private GameObject isNearTarget()
	{
		var alienNear = false;
		var robotNear = false;
		var marineNear = false;
		if(GameObject.FindWithTag("Alien"))
		{
			// Heroes closer than awayfrom units count as near; at the default 5 a hero exactly
			// 5 units off does not.
			if(!(Vector3.Distance(transform.position, GameObject.FindWithTag("Alien").transform.position) >= awayfrom))
			{
				alienNear = true;
			}
		}
		if(GameObject.FindWithTag("Robot"))
		{
			if(!(Vector3.Distance(transform.position, GameObject.FindWithTag("Robot").transform.position) >= awayfrom))
			{
				robotNear = true;
			}
		}
		if(GameObject.FindWithTag("Marine"))
		{
			if(!(Vector3.Distance(transform.position, GameObject.FindWithTag("Marine").transform.position) >= awayfrom))
			{
				marineNear = true;
			}
		}
		// Combinations are tested largest first so a three-way tie is not caught by a two-way
		// branch.
		if(alienNear && robotNear && marineNear)
		{
			return pickOne(GameObject.FindWithTag("Alien"), GameObject.FindWithTag("Robot"), GameObject.FindWithTag("Marine"));
		}
		if(robotNear && marineNear)
		{
			return pickBetween(GameObject.FindWithTag("Robot"), GameObject.FindWithTag("Marine"));
		}
		if(alienNear && marineNear)
		{
			return pickBetween(GameObject.FindWithTag("Alien"), GameObject.FindWithTag("Marine"));
		}
		if(alienNear && robotNear)
		{
			return pickBetween(GameObject.FindWithTag("Alien"), GameObject.FindWithTag("Robot"));
		}
		if(alienNear)
		{
			return GameObject.FindWithTag("Alien");
		}
		if(robotNear)
		{
			return GameObject.FindWithTag("Robot");
		}
		if(marineNear)
		{
			return GameObject.FindWithTag("Marine");
		}
		return null;
	}

	private GameObject pickOne(GameObject _obj1, GameObject _obj2, GameObject _obj3)
	{
		var roll = Random.value;
		// Roll bands are 0-0.3, 0.3-0.6 and above 0.6; a roll of exactly 0.3 or 0.6 falls through
		// and returns null.
		if(roll < 0.3f)
		{
			return _obj1;
		}
		if(roll > 0.3f && roll < 0.6f)
		{
			return _obj2;
		}
		if(roll > 0.6f)
		{
			return _obj3;
		}
		return null;
	}

	private GameObject pickBetween(GameObject _obj1, GameObject _obj2)
	{
		var roll = Random.value;
		if(roll < 0.5f)
		{
			return _obj1;
		}
		return _obj2;
	}

	private bool atTarget(GameObject _obj)
	{
		// Compares squared distance, so reach is about 1.22 units (square root of 1.5).
		if(!((transform.position - _obj.transform.position).sqrMagnitude >= 1.5f))
		{
			facePlayer(currentTarget);
			return true;
		}
		return false;
	}

	private void moveTowardsTarget(GameObject obj)
	{
		animation.Play("walk");
		// Direction points from target to self, hence the negation when translating.
		var direction = (transform.position - obj.transform.position).normalized;
		transform.Translate(-direction * speed * Time.deltaTime, Space.World);
		facePlayer(obj);
	}

	// check if the enemy is currently playing a hit animation
	private bool isDefending()
	{
		return animation.IsPlaying("flinch");
	}

	private bool isDying()
	{
		return animation.IsPlaying("enemydie");
	}

	// check if the enemy is currently playing any of its attack animations
	private bool isAttacking()
	{
		return animation.IsPlaying("punchright") || animation.IsPlaying("punchleft") || animation.IsPlaying("kickright");
	}

	private void startAttack()
	{
		var roll = Random.value;
		// Each frame in reach has only about a 3% chance to start an attack, spacing attacks out;
		// exact boundary values start nothing.
		if(roll > 0.99f)
		{
			// attack animation
			animation.Play("punchright");
		}
		if(roll < 0.99f && roll > 0.98f)
		{
			// attack animation
			animation.Play("punchleft");
		}
		if(roll < 0.98f && roll > 0.97f)
		{
			// attack animation
			animation.Play("kickright");
		}
	}

	private void facePlayer(GameObject _obj)
	{
		// Faces right (yaw 90) when the target is level or to the right, otherwise left.
		if(transform.position.x <= _obj.transform.position.x)
		{
			transform.eulerAngles = new Vector3(0, 90, 0);
			return;
		}
		transform.eulerAngles = new Vector3(0, -90, 0);
	}

}
