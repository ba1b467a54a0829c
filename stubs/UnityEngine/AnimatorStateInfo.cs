// Stand-in for Unity's AnimatorStateInfo: a state's tag is its name here.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string stateName;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public int tagHash => Animator.StringToHash(stateName ?? string.Empty);

        public bool IsName(string name) => name == stateName;
    }
}
