/*
 * When the object is selected in the editor, draws a wire sphere for each positive radius it
 * finds. That is the attack radius for a MachineGunTower or ShootingEnemyController and the stop
 * radius for a VechicleController, centred on the object.
 */
using UnityEngine;

public class RadiusGizmos : MonoBehaviour {
    
    void OnDrawGizmosSelected()
    {
        MachineGunTower tower = this.GetComponent<MachineGunTower>();
        if(tower != null)
        {
            if (tower.attackRadius > 0)
                Gizmos.DrawWireSphere(tower.transform.position, tower.attackRadius);

        }

        ShootingEnemyController shooting = this.GetComponent<ShootingEnemyController>();
        if(shooting != null)
        {
            if (shooting.attackRadius > 0)
                Gizmos.DrawWireSphere(shooting.transform.position, shooting.attackRadius);
        }

        VechicleController vehicle = this.GetComponent<VechicleController>();
        if (vehicle != null)
        {
            if (vehicle.stopRadius > 0)
                Gizmos.DrawWireSphere(vehicle.transform.position, vehicle.stopRadius);
        }
    }
}
