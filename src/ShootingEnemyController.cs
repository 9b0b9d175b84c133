// An enemy that shoots at the drone within attackRadius.
using UnityEngine;

public class ShootingEnemyController : MonoBehaviour
{
    public float attackRadius;
}
