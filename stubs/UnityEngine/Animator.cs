// Stand-in for Unity's Animator, with no playback: parameters read back as set, and each layer's
// current state is what the host plays on it (Play, or CrossFade for a state still in transition).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
        Dictionary<int, bool> transitions = new Dictionary<int, bool>();
        Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        Dictionary<AvatarIKGoal, Quaternion> ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        Dictionary<AvatarIKGoal, float> ikPositionWeights = new Dictionary<AvatarIKGoal, float>();
        Dictionary<AvatarIKGoal, float> ikRotationWeights = new Dictionary<AvatarIKGoal, float>();

        float lookAtWeight;
        Vector3 lookAtPosition;

        public bool applyRootMotion;

        internal override void OnCloned()
        {
            bools = new Dictionary<string, bool>(bools);
            ints = new Dictionary<string, int>(ints);
            floats = new Dictionary<string, float>(floats);
            states = new Dictionary<int, AnimatorStateInfo>(states);
            transitions = new Dictionary<int, bool>(transitions);
            ikPositions = new Dictionary<AvatarIKGoal, Vector3>(ikPositions);
            ikRotations = new Dictionary<AvatarIKGoal, Quaternion>(ikRotations);
            ikPositionWeights = new Dictionary<AvatarIKGoal, float>(ikPositionWeights);
            ikRotationWeights = new Dictionary<AvatarIKGoal, float>(ikRotationWeights);
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// A trigger stays true here until SetBool clears it, whereas Unity resets a trigger once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) => bools[name] = true;
        public int GetInteger(string name) => ints.TryGetValue(name, out int value) ? value : 0;
        public void SetInteger(string name, int value) => ints[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;

        /// <summary>
        /// Moves the value toward the target by deltaTime over dampTime of the way.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            floats[name] = dampTime > 0f ? current + (value - current) * Mathf.Clamp01(deltaTime / dampTime) : value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // A layer that was never played reads as an unnamed state at time 0, where Unity would
            // report the layer's default state.
            return states.TryGetValue(layerIndex, out AnimatorStateInfo info) ? info : new AnimatorStateInfo(string.Empty, 0f);
        }

        public bool IsInTransition(int layerIndex) => transitions.TryGetValue(layerIndex, out bool value) && value;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            states[layer] = new AnimatorStateInfo(stateName, normalizedTime);
            transitions[layer] = false;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            // The state changes at once and the duration is ignored; the layer reads as in
            // transition until Play is called on it, whereas Unity blends over the duration and
            // ends the transition itself.
            states[layer] = new AnimatorStateInfo(stateName, normalizedTimeOffset);
            transitions[layer] = true;
        }

        public void SetLookAtWeight(float weight) => lookAtWeight = weight;
        public void SetLookAtPosition(Vector3 position) => lookAtPosition = position;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPositions[goal] = goalPosition;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => ikRotations[goal] = goalRotation;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikPositionWeights[goal] = value;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => ikRotationWeights[goal] = value;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ikPositions.TryGetValue(goal, out Vector3 value) ? value : Vector3.zero;

        /// <summary>
        /// CRC-32 of the name: the same name always gives the same hash, and "" gives 0.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return (int)~crc;
        }
    }
}
