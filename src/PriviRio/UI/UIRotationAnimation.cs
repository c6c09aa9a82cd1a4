/*
 * Spins a target transform about its local z axis while a flag is set. Start defaults the target
 * to this object's own transform and caches its current Euler angles. Update advances the cached z
 * each frame and writes it back. After a full turn, z resets to zero and the spin then stops,
 * continues, or pauses for m_LoopInterval through the Next coroutine, which restarts it.
 * StartRotate and StopRotate set the flag from outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PriviRio.UI
{
	public class UIRotationAnimation : MonoBehaviour
	{
		enum Orientation { CCW, CW };

		[SerializeField] Transform m_Target;
		[SerializeField] Orientation m_Orientation = Orientation.CW;
		[SerializeField] float m_Speed = 5;
		[SerializeField] bool m_Loop = false;
		[SerializeField] float m_LoopInterval = 0;
		[SerializeField] bool m_RotateOnStart = false;

		bool rotating = false;
		Vector3 currAngle = Vector3.zero;
		Coroutine nextCoroutine;

		// Use this for initialization
		void Start()
		{
			if (m_Target == null)
				m_Target = this.transform;
			
			currAngle = m_Target.localEulerAngles;

			if (m_RotateOnStart)
				StartRotate();
		}

		IEnumerator Next(float delay)
		{
			yield return new WaitForSeconds(delay);

			// Each looped turn restarts from zero.
			currAngle.z = 0;
			m_Target.transform.localEulerAngles = currAngle;
			rotating = true;
		}

		// Update is called once per frame
		void Update()
		{
			if (rotating)
			{
				// m_Speed is degrees per frame at 60 fps, scaled so the turn rate is the same at
				// any frame rate. Speed 5 at 30 fps gives 10 degrees per frame, 300 degrees per
				// second.
				var deltaZ = m_Speed * Time.deltaTime * 60;
				currAngle.z = (m_Orientation == Orientation.CCW) ? (currAngle.z + deltaZ) : (currAngle.z - deltaZ);

				// A full turn in either direction. The overshoot past 360 is dropped, not carried
				// into the next turn.
				if (currAngle.z >= 360 || currAngle.z <= -360)
				{
					currAngle.z = 0;
					if (!m_Loop)
						rotating = false;
					else if (m_LoopInterval > 0)
                    {
						rotating = false;
						nextCoroutine = StartCoroutine(Next(m_LoopInterval));
                    }
				}

				m_Target.transform.localEulerAngles = currAngle;
			}
		}

		public void StartRotate() { rotating = true; }
		public void StopRotate(bool reset = true)
        {
            rotating = false;
			// Stopping the pending Next keeps a scheduled loop from resuming the spin after a
			// stop.
			if (nextCoroutine != null) 
				StopCoroutine(nextCoroutine);

            if (reset)
            {
                currAngle.z = 0;
                m_Target.transform.localEulerAngles = currAngle;
            }
        }
	}
}
