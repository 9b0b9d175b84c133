// First tutorial: the camera's arrow leads through tutorialList, object by object, as each is gone.
using UnityEngine;
using System.Collections.Generic;

public class Tutorial01Contoller : ITutorialContoller
{
    public List<GameObject> tutorialList = new List<GameObject>();

    public override void Init()
    {
    }
}
