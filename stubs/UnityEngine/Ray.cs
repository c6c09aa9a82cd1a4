// Stand-in for UnityEngine's Ray and RaycastHit (the result Physics.Raycast fills in).
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        // The direction is normalized, as in Unity.
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }
}
