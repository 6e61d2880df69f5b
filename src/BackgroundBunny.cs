/*
 * Animates a decorative bunny that hops along the jump targets of a background mountain.
 * FixedUpdate cycles it through Idle, Squashing and Jumping, with stateTime counting up to
 * stateToggleTime. SetState picks the wait for Idle and Squashing, while Jump computes the flight
 * time itself before entering Jumping. After a landing on the last target, a flag set in
 * FixedUpdate makes LateUpdate reparent the bunny onto the next mountain from
 * BackgroundMountainsManager and restart it at target 0. Initialize must run before the first
 * FixedUpdate.
 */
using UnityEngine;
using System;

public class BackgroundBunny : MonoBehaviour
{
// Constants
	private const float VERTICAL_OFFSET_FROM_JUMP_TARGET = 0.036123f;
	private const float MIN_IDLE_TIME = 1f;
	private const float MAX_IDLE_TIME = 3f;
	private const float SQUASH_TIME = 2f;
	private Vector3 SQUASH_START_SCALE;
	private const float SQUASH_END_SCALE = 0.33f;
	private const float GRAVITY_SCALE = 0.001f;

// Private
	// STATE
	private enum BackgroundBunnyState
	{
		Idle,
		Jumping,
		Squashing
	}

	// Components
	private Transform transform;
	
	// Basic state
	private int mountainIndex;
	private Transform mountainTransform;

	// Jump state
	private int currentJumpTargetIndex;
	private Transform[] jumpTargetTransforms;

	// Squash State
	private BackgroundBunnyState state;
	private float stateTime;
	private float stateToggleTime;
	private Vector3 velocity;
	private bool switchMountains;

// MonoBehaviour
	private void Awake()
	{
		transform = GetComponent<Transform>();
		// Captures the starting scale; squash and stretch always lerp from this value.
		SQUASH_START_SCALE = transform.localScale;
	}

	public void Initialize(int mountainIndex, Transform mountainTransform, Transform[] jumpTargetTransforms)
	{
		this.mountainIndex = mountainIndex;
		this.mountainTransform = mountainTransform;
		this.jumpTargetTransforms = jumpTargetTransforms;
		transform.parent = mountainTransform;

		SetState(BackgroundBunnyState.Idle);
	}

	private void SetState(BackgroundBunnyState state)
	{
		this.state = state;
		stateTime = 0;

		if(state == BackgroundBunnyState.Idle)
		{
			stateToggleTime = UnityEngine.Random.Range(MIN_IDLE_TIME, MAX_IDLE_TIME);
		}
		else if(state == BackgroundBunnyState.Squashing)
		{
			stateToggleTime = SQUASH_TIME;
		}
	}

	public void RandomizePosition()
	{
		// Random.Range with ints excludes its upper bound, so this picks 0 to Length-2 and never
		// the last target. Starting on the last target would make the first Jump index past the
		// array end. For example, with 5 targets the start is 0 to 3.
		currentJumpTargetIndex = UnityEngine.Random.Range(0, jumpTargetTransforms.Length - 1);
		SnapPositionToJumpTarget();
	}

	private void SnapPositionToJumpTarget()
	{
		Transform jumpTarget = jumpTargetTransforms[currentJumpTargetIndex];
		Vector3 position = mountainTransform.position + jumpTarget.localPosition;
		position.y += VERTICAL_OFFSET_FROM_JUMP_TARGET;
		transform.position = position;
	}

	private void Squash()
	{
		SetState(BackgroundBunnyState.Squashing);
	}

	private void Jump()
	{
		currentJumpTargetIndex++;


		Vector3 position = transform.position;
		Vector3 targetPosition = mountainTransform.position + jumpTargetTransforms[currentJumpTargetIndex].localPosition;

		// Adjust position
		targetPosition.y += VERTICAL_OFFSET_FROM_JUMP_TARGET;

		// Unitys uses 50 as gravity scale. Trajectory manager uses 1f.
		// To have consistency between how elements are treated when they are in Game world, this makes sure the x, y ratio stays consistent
		float jumpVelocityRatio = PlayerController.instance.BASE_JUMP_VELOCITY.y / PlayerController.instance.BASE_JUMP_VELOCITY.x;

		float a = jumpVelocityRatio;
		float b = targetPosition.x - position.x;
		float c = targetPosition.y - position.y;

		// The launch follows slope a = vy/vx. With vx = b/t, the height at time t is a·b + ½·g·t²,
		// so reaching c gives t² = 2(c − a·b)/g. For example, a=2, b=1, c=0.5, g=−0.05 gives t² =
		// 60 and t ≈ 7.75. With negative g, the root is real only when c is below a·b.
		float time = 2 * (c - a * b);
		time = time / (PlayerController.instance.GRAVITY.y * GRAVITY_SCALE);
		time = Mathf.Sqrt(time);

		// Set before SetState, which leaves stateToggleTime untouched for Jumping.
		stateToggleTime = time;

		// Horizontal speed covers b in exactly the computed time, and vertical speed keeps the
		// player's launch ratio.
		float velocityAmount = (targetPosition.x - position.x) / time;
		velocity = new Vector3(velocityAmount, velocityAmount * jumpVelocityRatio, 0);

		SetState(BackgroundBunnyState.Jumping);
	}
	
	private void FixedUpdate()
	{
		switch(state)
		{
		case BackgroundBunnyState.Idle:
			if(stateTime >= stateToggleTime)
			{
				Squash();
			}
			break;
		case BackgroundBunnyState.Squashing:
			if(stateTime >= stateToggleTime)
			{
				Jump();
			}
			else
			{
				transform.localScale = new Vector3(
					SQUASH_START_SCALE.x,
					Mathf.Lerp(SQUASH_START_SCALE.y, SQUASH_END_SCALE, stateTime/SQUASH_TIME),
					SQUASH_START_SCALE.z
				);
				Vector3 position = mountainTransform.position + jumpTargetTransforms[currentJumpTargetIndex].localPosition;
				// Scales the offset by the current squash ratio, so the bunny lowers as it
				// flattens instead of floating above the target.
				position.y += VERTICAL_OFFSET_FROM_JUMP_TARGET * (transform.localScale.y / SQUASH_START_SCALE.y);
				transform.position = position;
			}
			break;
		case BackgroundBunnyState.Jumping:
			if(stateTime >= stateToggleTime)
			{
				SnapPositionToJumpTarget();
				SetState(BackgroundBunnyState.Idle);
				// Only the last target triggers a mountain switch. The move itself is deferred to
				// LateUpdate through the flag.
				if(currentJumpTargetIndex == jumpTargetTransforms.Length - 1)
				{
					switchMountains = true;
				}
			}
			else
			{
				transform.Translate(velocity * Time.fixedDeltaTime);
				velocity.y += (PlayerController.instance.GRAVITY.y * GRAVITY_SCALE * Time.fixedDeltaTime);
				if(stateTime < SQUASH_TIME)
				{
					// During the first SQUASH_TIME seconds of flight the squash is undone, with
					// scale rising from the flattened 0.33 back to the start height.
					transform.localScale = new Vector3(
						SQUASH_START_SCALE.x,
						Mathf.Lerp(SQUASH_START_SCALE.y, SQUASH_END_SCALE, 1 - stateTime / SQUASH_TIME),
						SQUASH_START_SCALE.z
					);
				}
			}
			break;
		}

		// Added after any state change, so a state entered this step already reads fixedDeltaTime
		// on the next call.
		stateTime += Time.fixedDeltaTime;
	}

	private void LateUpdate()
	{
		if(switchMountains)
		{
			mountainTransform = BackgroundMountainsManager.instance.GetNextMountainTransform(mountainIndex, out mountainIndex);
			currentJumpTargetIndex = 0;
			transform.parent = mountainTransform;
			SnapPositionToJumpTarget();
			switchMountains = false;
		}
	}
}
