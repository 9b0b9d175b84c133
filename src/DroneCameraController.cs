/*
 * Drives a follow camera for the player's drone and keeps two heading aids up to date: a direction
 * arrow and an auto-aim target with its label. FixedUpdate moves and turns the rig toward the
 * drone through FollowTarget, while Update points the arrow and refreshes the auto-target.
 * SetDrone attaches a drone, reruns Start to read its speed and rigidbody, and then switches to
 * the main view. ToggleCam cycles through the scene's cameras by their depth value, and camList
 * maps each index to a CamType.
 */
using UnityEngine;

public class DroneCameraController : IDroneCamera {

	public enum CamType {
		Main,
		Front,
		Bottom
	};

	[SerializeField]
	float MoveSpeed = 3f;
	[SerializeField]
	float TurnSpeed = 1f;
	[SerializeField]
	float RollSpeed = .2f;
	[SerializeField]
	bool FollowTilt = true;

	[SerializeField]
	float SpinTurnLimit = 90f;
	[SerializeField]
	float TargetVelocityLowerLimit = 4f;
	[SerializeField]
	float SmoothTurnTime = .2f;
	[SerializeField]
	bool followingTarget = true;
	[SerializeField]
	float followingEndTime = 1.0f;


	[SerializeField]
	Transform Target;
	[SerializeField]
	bool FollowVelocity;

	private Camera camC;

	private float LastFlatAngle;
	private float CurrentTurnAmount;
	private float TurnSpeedVelocityChange;
	private Rigidbody targetRigidbody;
	private Vector3 RollUp = Vector3.up;
	/// <summary>
	/// Indexed by currentCamId, so camera depth 0 is Front, 1 is Bottom and 2 is Main.
	/// </summary>
	private CamType[] camList = {CamType.Front, CamType.Bottom, CamType.Main};
	private CamType currentCam = CamType.Front;
	private float origMoveSpeed;
	private int currentCamId = 0;
	private Camera[] cameras;

	private GameObject autoTarget = null;
	private GameObject autoTargetLabel;
	
	// Use this for initialization
	void Start () {
		if(Target == null) return;
		targetRigidbody = Target.GetComponent<Rigidbody>();
		// The follow speed comes from the drone's stats. For example, a speed of 500 gives 500/100
		// − 3 = 2. The value is kept in origMoveSpeed so it can be restored after following stops.
		MoveSpeed = PlayerInfo.GetDroneInfo(false).speed/100f - 3f;
		origMoveSpeed = MoveSpeed;
	}

	public override GameObject isTarget() {
		return autoTarget;
	}
	
	void FixedUpdate () {
		FollowTarget(UnityEngine.Time.deltaTime);
		
		// When following is off, MoveSpeed eases toward 0 so the rig drifts to a halt instead of
		// stopping dead. When it is back on, MoveSpeed eases toward the stored speed at the rate
		// set by followingEndTime.
		if(followingTarget == false)
			MoveSpeed = Mathf.Lerp (MoveSpeed, 0.0f, Time.deltaTime * followingEndTime);
		else
			MoveSpeed = Mathf.Lerp (MoveSpeed, origMoveSpeed, Time.deltaTime * followingEndTime);
	}

	void Update() {
		if(Target == null) return;
		CheckArrow ();
		checkAutoTarget();
	}

	public void CheckArrow()
	{
		GameObject target = null;

		// The arrow points at the first live object in a priority order: tutorial items first,
		// then world targets, then, in scene 5 only, enemies.
		if (WorldManager.instance.GetComponent<Tutorial01Contoller>()) {
			var list = WorldManager.instance.GetComponent<Tutorial01Contoller>().tutorialList;
			for( int i = 0; i < list.Count; ++i ) {
				if( list[i] != null ) {
					target = list[i];
					break;
				}
			}
		}
		
		if (target == null) {
			for( int i = 0; i < WorldManager.instance.targets.Count; ++i ) {
				if( WorldManager.instance.targets[i] != null ) {
					target = WorldManager.instance.targets[i];
					break;
				}
			}
		}

		if( Constants.currentScene == 5 && target == null ) {
			var list = WorldManager.instance.GetEnemiesGO();
			for( int i = 0; i < list.Count; ++i ) {
				if( list[i] != null ) {
					target = list[i];
					break;
				}
			}
		}

		if (target != null) {
			var angle = Quaternion.LookRotation(target.transform.position - Target.transform.position).eulerAngles;
			// Adding 90 degrees of pitch tilts the arrow model so it lies along the look
			// direction.
			angle.x += 90;
			SFun.getChildGameObject (this.gameObject, "arrow").SetActive (true);
			SFun.getChildGameObject (this.gameObject, "arrow").transform.rotation = Quaternion.Euler(angle.x, angle.y, angle.z);
		} else {
			SFun.getChildGameObject (this.gameObject, "arrow").SetActive (false);
		}
	}

	private void checkAutoTarget() {
		// Sweeps a sphere of radius 20 up to 500 units along the drone's forward direction and
		// collects every collider it touches.
		RaycastHit[] hits = Physics.SphereCastAll(Target.position, 20.0f, Target.forward, 500.0f);
		if( hits.Length > 0 ) {
			bool found = false;
			float dist = 0;
			for( int i = 0; i < hits.Length; ++i ) {
				if( WorldManager.instance.IsTarget(hits[i].collider.gameObject) || WorldManager.instance.IsEnemy(hits[i].collider.gameObject)) {
					// Because dist only ever grows, the farthest matching hit along the sweep
					// wins.
					if( dist < hits[i].distance ) {
						dist = hits[i].distance;
						autoTarget = hits[i].collider.gameObject;
						var label = autoTarget.transform.Find("TargetLabel(Clone)");
						// Creates a label on a target that lacks one. The previous label is hidden
						// only when the chosen target has changed.
						if( null == label ) {
							WorldManager.instance.fightUI.AddLabel( autoTarget, true, false, true );
							label = autoTarget.transform.Find("TargetLabel(Clone)");
						}
						if( null != autoTargetLabel && autoTargetLabel != label.gameObject ) {
							autoTargetLabel.SetActive(false);
						}
						autoTargetLabel = label.gameObject;
						found = true;
					}
				}
			}

			if( Constants.currentScene == 5 ) {
				dist = 0;
				if( !found ) {
					var list = WorldManager.instance.GetEnemiesGO();
					for( int i = 0; i < hits.Length; ++i ) {
						// In scene 5, enemies with no target or enemy match can still be picked,
						// again the farthest one, but this path leaves the label as it was.
						if( list.Contains(hits[i].collider.gameObject) && dist < hits[i].distance ) {
							dist = hits[i].distance;
							autoTarget = hits[i].collider.gameObject;
							found = true;
						}						
					}
				}
			}


			if( null != autoTarget ) {				
				var relative_pos = Target.transform.InverseTransformPoint( autoTarget.transform.position );
				if( null != autoTargetLabel ) {
					autoTargetLabel.SetActive(true);
				}
				// A target is dropped when nothing matched this frame or when it is less than 50
				// units in front of the drone in the drone's local space.
				if( !found || relative_pos.z - 50 < 0 ) {
					if( null != autoTargetLabel ) {
						autoTargetLabel.SetActive(false);
					}
					autoTarget = null;
				} 
			} else {
				if( null != autoTargetLabel ) {
					autoTargetLabel.SetActive(false);
				}
			}
		} else {
			if( null != autoTargetLabel ) {
				autoTargetLabel.SetActive(false);
			}
			// With no hits at all, both the target and its label reference are cleared, so the
			// next match builds a fresh label reference.
			autoTarget = null;
			autoTargetLabel = null;
		}
	}

	public override void SetDrone(IDrone drone) {
		if (drone != null) {
			SetPosition(drone.transform.position);
			Target = drone.transform;
			Start();
		}
		else{
			drone = null;
		}
		
		SetMainCam();
	}

	public override void SetMainCam() {
		// Steps through the cycle until the main view is active, so it may switch cameras up to
		// twice. If the drone is missing, ToggleCam would return early, so the loop stops.
		for (; currentCam != CamType.Main && WorldManager.instance.GetDrone() != null; ) {
			ToggleCam (); }
	}

	public override void ToggleCam() {
		if (WorldManager.instance.GetDrone() == null)
			return;
		if (cameras == null)
			cameras =  FindObjectsOfType<Camera>();
		currentCamId++;
		if (currentCamId == 3)
			currentCamId = 0;
		for (int i = 0; i < cameras.Length; i++) {
			// Only the camera whose depth equals the new index stays active, and camC then points
			// to it.
			if (currentCamId == cameras[i].depth) {
				cameras[i].gameObject.SetActive(true);
				camC = cameras[i];
			}
			else
				cameras[i].gameObject.SetActive(false);
		}
		currentCam = camList [currentCamId];
	}

	public override CamType GetCurrentCam() {
		return currentCam;
	}

	public override void SetPosition(Vector3 position) {
		transform.position = position;
	}

	public override void SetRotation(Vector3 rotation) {
		transform.eulerAngles = rotation;
	}

	public override void SetFollowing(bool following) {
		followingTarget = following;
	}

	public override bool GetFollowing() {
		return followingTarget;
	}

	protected override void FollowTarget(float deltaTime) {
		
		// The early return also covers a zero or NaN deltaTime.
		if (!(deltaTime > 0) || Target == null)
			return;

		Vector3 forwardAmount = Target.forward;

		var upAmount = Target.up;

		// In velocity mode the camera looks along the rigidbody's motion once its speed exceeds
		// TargetVelocityLowerLimit. The roll always eases toward world up, and the turn amount
		// smoothly approaches 1.
		if (FollowVelocity && Application.isPlaying) {
			if (targetRigidbody.velocity.magnitude > TargetVelocityLowerLimit) {
				forwardAmount = targetRigidbody.velocity.normalized;
				upAmount = Vector3.up;
			}
			else{
				upAmount = Vector3.up;
			}
			CurrentTurnAmount = Mathf.SmoothDamp(CurrentTurnAmount, 1, ref TurnSpeedVelocityChange, SmoothTurnTime);
		} else {
			// Yaw of the drone's forward vector, in degrees, measured around world up.
			var flatAngle = Mathf.Atan2(forwardAmount.x, forwardAmount.z)*Mathf.Rad2Deg;
			if (SpinTurnLimit > 0) {
				var targetSpinSpeed = Mathf.Abs(Mathf.DeltaAngle(LastFlatAngle, flatAngle))/deltaTime;

				// The faster the drone spins, the less the camera turns. With a limit of 90, a
				// spin of 90 degrees per second or more gives 0, 67.5 or less gives 1, and 78.75
				// gives 0.5.
				var desiredTurnAmount = Mathf.InverseLerp (SpinTurnLimit, SpinTurnLimit * .75f, targetSpinSpeed);
				// A smaller smoothing time lets the turn amount drop quickly when the drone starts
				// spinning, while recovery stays slow.
				var turnReactSpeed = (CurrentTurnAmount > desiredTurnAmount ? .1f : 1f);
				if (Application.isPlaying) {
					CurrentTurnAmount = Mathf.SmoothDamp (CurrentTurnAmount, desiredTurnAmount, ref TurnSpeedVelocityChange, turnReactSpeed);
				}
				else {
					// for editor mode, smoothdamp won't work because it uses deltaTime internally
					CurrentTurnAmount = desiredTurnAmount;
				}
			}
			else {
				CurrentTurnAmount = 1;
			}
			LastFlatAngle = flatAngle;
		}

		// Each step closes deltaTime × MoveSpeed of the remaining gap. For example, 0.02 × 3
		// closes 6%.
		transform.position = Vector3.Lerp(transform.position, Target.position, deltaTime*MoveSpeed);
		
		if (!FollowTilt) {
			forwardAmount.y = 0;
			// When flattening leaves a zero vector because the drone faces straight up or down,
			// the current forward is used so that LookRotation gets a valid direction.
			if (forwardAmount.sqrMagnitude < float.Epsilon){
				forwardAmount = transform.forward;
			}
		}
		
		var newRot = Quaternion.LookRotation (forwardAmount, RollUp);
		
		// The roll reference eases toward the target's up vector, or snaps to world up when
		// RollSpeed is 0 or less.
		RollUp = RollSpeed > 0 ? Vector3.Slerp(RollUp, upAmount, RollSpeed*deltaTime) : Vector3.up;
		
		transform.rotation = Quaternion.Lerp(transform.rotation, newRot, TurnSpeed * CurrentTurnAmount * deltaTime);
	}

	public override Camera GetCamera() {
		return camC;
	}
}
