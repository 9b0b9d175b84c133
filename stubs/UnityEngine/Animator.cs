// Stand-in for the Unity engine (UnityEngine): Animator. There are no animation clips; it records the
// states it was told to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string currentState;
        public List<string> played = new List<string>();

        public void Play(string stateName, int layer = -1)
        {
            currentState = stateName;
            played.Add(stateName);
        }
    }
}
