// Stand-in for UnityEngine.Animator and AnimatorStateInfo: nothing is animated; the animator remembers
// its parameters (a trigger stays set until reset) and the state last played.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;

        /// <summary>True for the state's name, alone or after its layer ("Base Layer.idle").</summary>
        public bool IsName(string name) => m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
    }

    public partial class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private string m_State;

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => m_Bools[name] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => m_Bools[name] = true;

        /// <summary>Makes the named state current (the controller's states do not exist here).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => m_State = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_Name = m_State };
    }
}
