// A mission's tutorial, a component beside WorldManager, which starts it with Init.
using UnityEngine;

public abstract class ITutorialContoller : MonoBehaviour
{
    public abstract void Init();
}
