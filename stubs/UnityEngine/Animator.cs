// Stand-in for UnityEngine's Animator: no animation plays; bool parameters are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => m_Bools[name] = value;

        public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool v) && v;

        // As in Unity (keepAnimatorStateOnDisable off by default), disabling resets the parameters.
        void OnDisable() => m_Bools.Clear();
    }
}
