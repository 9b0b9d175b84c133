// An air-strike marker set on the ground; Tutorial05Contoller waits for one to exist.
using UnityEngine;

public class MarkerController : MonoBehaviour
{
}
