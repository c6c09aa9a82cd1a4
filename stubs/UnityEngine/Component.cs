// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour: access to the owning GameObject, enabled state, coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        // AddComponent sets this before the constructor runs, so gameObject is known in constructor bodies.
        [ThreadStatic] internal static GameObject s_Constructing;

        internal GameObject m_GameObject;

        public Component() { m_GameObject = s_Constructing; }

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.m_Transform; } }

        public string tag { get { return m_GameObject.tag; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents(results); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public T[] GetComponentsInParent<T>() { return m_GameObject.GetComponentsInParent<T>(); }

        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, null, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;        // Awake was called
        internal bool m_EnabledState;  // OnEnable was called and OnDisable not yet
        internal bool m_Started;       // Start was called

        // OnEnable/OnDisable follow when the object is active.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                PlayerLoop.Reconcile(this);
            }
        }

        // True from OnEnable until OnDisable (so false during Awake, as in Unity).
        public bool isActiveAndEnabled { get { return m_EnabledState; } }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine at once up to its first yield; it then resumes as its yields say.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!PlayerLoop.IsLive(m_GameObject) || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, this)) CoroutineRunner.Stop(routine);
        }

        public void StopAllCoroutines() { CoroutineRunner.StopAll(this); }

        // Calls methodName after time seconds, then every repeatRate seconds, until CancelInvoke; the calls
        // run on the coroutine scheduler, so they also stop with the object.
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            CoroutineRunner.Start(this, Repeat(methodName, time, repeatRate)).m_Invoke = methodName;
        }

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Messages.Send(this, methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }

        public void CancelInvoke(string methodName) { CoroutineRunner.Cancel(this, methodName); }
    }
}
