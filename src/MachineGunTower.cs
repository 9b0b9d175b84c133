// An enemy that shoots at the drone within attackRadius.
using UnityEngine;

public class MachineGunTower : MonoBehaviour
{
    public float attackRadius;
}
