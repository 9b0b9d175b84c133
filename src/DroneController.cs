/*
 * Represents the player drone: it sets stats and health from DroneInfo, moves through the
 * rigidbody, and handles bullet hits and pickups through trigger contacts. Health changes come
 * from MakeDamage and health pickups, and GetParam reads them back. Disabling or destroying the
 * drone puts the drone camera back on its main view.
 */
using UnityEngine;

public class DroneController : IDrone
{
	public Material DroneMaterial;
	public Color NormalColor;
	public Color GoldColor;
	public Color RedColor;

	DroneInfo droneInfo;
	DronePhysics dPhysics;
	Rigidbody _rigidbody;

	float health = 1.0f;
	float maxHealth = 1.0f;

	/// <summary>
	/// Looks up the Rigidbody on first use and caches it.
	/// </summary>
	private Rigidbody rigidboby {
		get {
			if (_rigidbody == null) {
				_rigidbody = this.GetComponent<Rigidbody> ();
			}
			return _rigidbody;
		}
	}

	public override void OnMissionAreaLeaved() {
		
	}

	public override void InitDrone (DroneInfo droneInfo)
	{
		this.droneInfo = droneInfo;
		
		dPhysics = GetComponent<DronePhysics> ();
		dPhysics.Speed = droneInfo.speed;
		// The health bonus multiplies the base value. For example, 100 becomes 150, and current
		// health starts full.
		health = maxHealth = droneInfo.health*(WorldManager.restartHealthBonus ? 1.5f : 1);

	}

	public override void SetPosition(Vector3 position)
	{
		// MovePosition and MoveRotation go through the physics engine rather than setting the
		// transform directly.
		rigidboby.MovePosition (position);
	}
	
	public override Vector3 GetPosition()
	{
		return transform.position;
	}

	public override void SetRotation(Vector3 rotation)
	{
		Quaternion quat = Quaternion.identity;
		quat.eulerAngles = rotation;
		rigidboby.MoveRotation(quat);
	}

	public override Vector3 GetRotation()
	{
		return transform.eulerAngles;
	}
	
	public override Vector3 GetForward()
	{
		return transform.forward;
	}
	
	public override void SetJoystick(IFightUI ui)
	{
		gameObject.GetComponent<DronePhysics>().joystick = ui.GetJoystick();
	}
	
	public override void SetBullet() {
	}

	public override float MakeDamage(float damage)
	{
		health -= damage;

		// Health is clamped at 0, and the return value is the remaining health.
		if(health < 0)
			health = 0;
		
		return health;
	}

	public override float  GetParam(DroneParam param)
	{
		switch (param)
		{
		case DroneParam.Health:
			return health;
		case DroneParam.MaxHealth:
			return maxHealth;
		}
		
		// Any parameter other than health or max health reads as 0.
		return 0.0f;
	}

	void OnTriggerEnter(Collider collider)
	{
		if(WorldManager.IsReady() == false)
			return;
		// Objects on layer 10 are treated as bullets. They must carry a BulletController, and they
		// are deactivated rather than destroyed.
		if(collider.gameObject.layer == 10)
		{
		    WorldManager.instance.MakeExplosion(ExplosionManager.Explosion.Cloud,transform.position,Vector3.one);
			WorldManager.instance.DroneHit(collider.gameObject.GetComponent<BulletController>().damage);
			collider.gameObject.SetActive(false);
		} else {
			CollectableItem col = collider.gameObject.GetComponent<CollectableItem>();
			if( null != col ) {
				switch (col.Type)
				{
				case CollectableItem.CollectableItemType.Money:     PlayerInfo.Add(PlayerInfo.Param.Money, 250f);     break;
				case CollectableItem.CollectableItemType.Health: 
					// Restores half of max health, capped at the maximum. For example, with a max
					// of 150, health of 100 becomes 175 and is then capped to 150.
					health += maxHealth*0.5f;
					if( health > maxHealth ) health = maxHealth;
					WorldManager.instance.fightUI.UpdateUI();					
					break;
				}	
				Destroy( col.gameObject );
			}
		}
	}

	public override WeaponController GetMachineGun()
	{
		return GetComponent<WeaponController>();
	}

	void OnDisable()
	{
		if(WorldManager.instance.droneCamera != null)
			WorldManager.instance.droneCamera.SetMainCam();
	}

	void OnDestroy()
	{
		if(WorldManager.instance.droneCamera != null)
			WorldManager.instance.droneCamera.SetMainCam();
	}
	
	/// <summary>
	/// Returns the drone's world height, not a distance to any object.
	/// </summary>
	public override float GetDistance() { return transform.position.y; }
	public override float GetVelocity() { return droneInfo.speed; }
	public override float GetShotSpeed() { return droneInfo.reload; }
}
