// An enemy vehicle that stops within stopRadius of the drone.
using UnityEngine;

public class VechicleController : MonoBehaviour
{
    public float stopRadius;
}
