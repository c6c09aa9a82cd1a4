// Stand-in for UnityEngine's Animator: no animation plays; bool parameters are kept, and cleared when it is disabled.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        void OnDisable() { m_Bools.Clear(); }
    }
}
