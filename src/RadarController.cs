/*
 * Places radar icons for friends, enemies and cards relative to the drone. AddTarget creates an
 * icon from a template under the radar and adds it to one of three lists. Every 0.1 seconds,
 * UpdateAll projects each target's x-z position into drone-relative radar space and hides icons
 * whose transform has been destroyed. An enemy plays a sound once each time it enters the upper
 * half within borderDistance.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadarController : MonoBehaviour 
{
	public GameObject enemyPoint;
	public GameObject friendPoint;
	public GameObject cardPoint;
	public GameObject autotargetPoint;

	private Vector2 center;
	private float radius;
	private float aspect;

	[Tooltip("Дистанция, дальше которой цели будут на границе радара")]
	public float borderDistance = 200;

	List<Target> friends = new List<Target>();
	List<Target> enemies = new List<Target>();
	List<Target> cards = new List<Target>();
	Vector2 dronePos = Vector2.zero;

	class Target
	{
		public Transform trans;
		public RectTransform icon;
		/// <summary>
		/// Set while an enemy icon is in the upper half and in range; only enemies use it.
		/// </summary>
		public bool inView;

		public Target (Transform parent, Transform tr, GameObject tpl)
		{
			trans = tr;

			GameObject go = Instantiate (tpl);
			go.SetActive (true);
			go.transform.SetParent (parent);
			icon = go.GetComponent<RectTransform> ();
		}
	}

	void Start () 
	{
		center = GetComponent<RectTransform> ().anchoredPosition;
		// Icons stop at 90 percent of half the radar width. Dividing y by aspect later keeps icons
		// inside a radar that is not square.
		radius = GetComponent<RectTransform> ().rect.width / 2 * 0.9f;
		aspect = GetComponent<RectTransform> ().rect.width / GetComponent<RectTransform>().rect.height;

		CancelInvoke ();
		InvokeRepeating ("UpdateAll", 0, 0.1f);
	}

	void UpdateAll()
	{
		if (WorldManager.instance.GetDrone () != null) 
		{
			Vector3 v = WorldManager.instance.GetDrone ().GetPosition ();
			dronePos = new Vector2 (v.x, v.z);

			Vector2 dronefwd = new Vector2 (WorldManager.instance.GetDrone ().GetForward ().x, WorldManager.instance.GetDrone ().GetForward ().z);

			foreach (Target t in friends) 
			{
				if (t.trans != null) 
				{
					Vector2 targetpos = new Vector2 (t.trans.position.x, t.trans.position.z);
					Vector2 offset = targetpos - dronePos;

					// The target's bearing relative to the drone's heading on the ground plane, in
					// degrees.
					float angle = (Mathf.Atan2 (offset.y, offset.x) - Mathf.Atan2 (dronefwd.y, dronefwd.x)) * Mathf.Rad2Deg;

					// Vector2.up turned by that angle through Vector2Extension.Rotate, then scaled
					// by radius times the distance fraction, which is capped at 1. For example,
					// with radius 90 and borderDistance 200, a target 100 away gives a factor of
					// 45, and one 400 away gives 90.
					Vector2 dir = (Vector2Extension.Rotate(Vector2.up, angle) * radius * Mathf.Min(1, offset.magnitude / borderDistance));

					t.icon.anchoredPosition = new Vector2 (dir.x, dir.y / aspect);
				} 
				else 
				{
					t.icon.gameObject.SetActive (false);
				}
			}

			foreach (Target t in enemies) 
			{
				if (t.trans != null) 
				{
					Vector2 targetpos = new Vector2 (t.trans.position.x, t.trans.position.z);
					Vector2 offset = targetpos - dronePos;

					float angle = (Mathf.Atan2 (offset.y, offset.x) - Mathf.Atan2 (dronefwd.y, dronefwd.x)) * Mathf.Rad2Deg;

					float distance = offset.magnitude / borderDistance;
					Vector2 dir = (Vector2Extension.Rotate(Vector2.up, angle) * radius * Mathf.Min(1, distance));

					t.icon.anchoredPosition = new Vector2 (dir.x, dir.y / aspect);

					// inView makes the sound play once each time the icon enters the upper half
					// within range. It resets when the icon leaves that zone.
					if(dir.y > 0 && distance < 1)
					{
						if(!t.inView)
						{
							Dordevel.SoundManager.Play("target_radar");
							t.inView = true;
						}
					}
					else
					{
						t.inView = false;
					}
				} 
				else 
				{
					t.icon.gameObject.SetActive (false);
				}
			}

			foreach (Target t in cards) 
			{
				if (t.trans != null) 
				{
					Vector2 targetpos = new Vector2 (t.trans.position.x, t.trans.position.z);
					Vector2 offset = targetpos - dronePos;

					float angle = (Mathf.Atan2 (offset.y, offset.x) - Mathf.Atan2 (dronefwd.y, dronefwd.x)) * Mathf.Rad2Deg;

					Vector2 dir = (Vector2Extension.Rotate(Vector2.up, angle) * radius * Mathf.Min(1, offset.magnitude / borderDistance));

					t.icon.anchoredPosition = new Vector2 (dir.x, dir.y / aspect);
				} 
				else 
				{
					t.icon.gameObject.SetActive (false);
				}
			}

		}
	}

	/// <summary>
	/// isEnemy takes priority over isCard; autotarget only changes the icon used for an enemy.
	/// </summary>
	public void AddTarget(Transform t, bool isEnemy = false, bool isCard = false, bool autotarget = false)
	{
		if (isEnemy) 
		{
			if (autotarget)
			{
				enemies.Add (new Target (transform, t, autotargetPoint));
			}
			else
			{
				enemies.Add (new Target (transform, t, enemyPoint));
			}
		} 
		else if (isCard)
		{
			cards.Add (new Target (transform, t, cardPoint));
		}
		else
		{
			friends.Add (new Target (transform, t, friendPoint));
		}
	}

}
