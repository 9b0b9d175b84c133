// The pause window of the fight scene.
using UnityEngine;

public class WindowPauseController : MonoBehaviour
{
}
