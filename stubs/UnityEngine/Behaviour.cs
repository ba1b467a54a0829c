// Stand-in for Unity's Behaviour: a component that can be switched on and off, and that the player
// loop drives (Awake, Start, Update and the rest).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken;
        internal bool started;

        public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
    }
}
