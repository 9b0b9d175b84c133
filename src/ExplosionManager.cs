// Explosion effects: one prefab per kind, in the order of Explosion.
using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
    public enum Explosion
    {
        Cloud
    }

    public GameObject[] prefabs;

    public GameObject Make(Explosion type, Vector3 position, Vector3 scale)
    {
        GameObject go = Instantiate(prefabs[(int)type], position, Quaternion.identity);
        go.transform.localScale = scale;
        return go;
    }
}
