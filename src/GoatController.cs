using UnityEngine;
using System.Collections;

// The player's goat: what it is doing, and its moves on the ground.
public class GoatController : MonoBehaviour
{
	public enum GoatState
	{
		kGoatStateIdle,
		kGoatStateWalking,
		kGoatStateRunning,
		kGoatStateJumping,
		kGoatStateAttacking,
		kGoatStateExploding,
		kGoatStateExplodingDown,
		kGoatStateDying,
		kGoatStateDeath
	}
	
	public float walkSpeed = 2.0f;
	public float runSpeed = 6.0f;
	public float stateTime = 1.0f;   // how long a jump, an attack, each part of an explosion and dying last
	[HideInInspector]
	public bool isElevating;
	
	static GoatController sharedInstance = null;
	GoatState state;
	GoatState stateBefore;
	Vector3 velocity;
	
	public GoatState State
	{
		get { return state; }
	}
	
	void Awake()
	{
		if(sharedInstance == null)
			sharedInstance = this;
	}
	
	void Update()
	{
		transform.position += velocity * Time.deltaTime;
	}
	
	public static GoatController SharedController()
	{
		return sharedInstance;
	}
	
	public void Walk(Vector2 value)
	{
		Move(GoatState.kGoatStateWalking, value, walkSpeed);
	}
	
	public void Run(Vector2 value)
	{
		Move(GoatState.kGoatStateRunning, value, runSpeed);
	}
	
	public void BecomeIdle()
	{
		Move(GoatState.kGoatStateIdle, new Vector2(0, 0), 0);
	}
	
	public void Jump()
	{
		StartCoroutine(TimedStates(GoatState.kGoatStateJumping, StateBefore()));
	}
	
	public void Attack()
	{
		StartCoroutine(TimedStates(GoatState.kGoatStateAttacking, StateBefore()));
	}
	
	public void Explode()
	{
		velocity = Vector3.zero;
		StartCoroutine(TimedStates(GoatState.kGoatStateExploding, GoatState.kGoatStateExplodingDown, GoatState.kGoatStateIdle));
	}
	
	public void CreateRagdoll()
	{
		velocity = Vector3.zero;
		StartCoroutine(TimedStates(GoatState.kGoatStateDying, GoatState.kGoatStateDeath));
	}
	
	// What a jump or an attack goes back to: the state before, passing over a jump, an attack or an
	// explosion that it cuts short, which would otherwise never end.
	GoatState StateBefore()
	{
		if(state < GoatState.kGoatStateJumping || state > GoatState.kGoatStateExplodingDown)
			stateBefore = state;
		return stateBefore;
	}
	
	void Move(GoatState moveState, Vector2 value, float speed)
	{
		state = moveState;
		velocity = new Vector3(value.x, 0, value.y) * speed;
	}
	
	// Goes through the states, each after stateTime, as long as the goat is still in the one before.
	IEnumerator TimedStates(params GoatState[] states)
	{
		state = states[0];
		for(int i = 1; i < states.Length; i++)
		{
			yield return new WaitForSeconds(stateTime);
			if(state != states[i - 1])
				yield break;
			state = states[i];
		}
	}
}
