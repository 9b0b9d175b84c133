// An enemy bullet (layer 10): the damage it does to the drone.
using UnityEngine;

public class BulletController : MonoBehaviour
{
    public float damage;
}
