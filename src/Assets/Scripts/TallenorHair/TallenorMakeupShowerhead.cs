using UnityEngine;

namespace RenreRia.MakeupSalon
{
	/// <summary>
	/// A showerhead that washes makeup off: while it runs, the spot its water hits is reported every frame.
	/// </summary>
	public class TallenorMakeupShowerhead : MonoBehaviour
	{
		public delegate void ShowerCollisionHandler(Bounds pBounds);

		/// <summary>
		/// Raised each frame with the spot the water hits.
		/// </summary>
		public event ShowerCollisionHandler OnShowerCollision;

		// moved with the finger (this object when not set)
		public Transform rootTrans;
		// the water comes out along its forward (rootTrans when not set)
		public Transform nozzleTrans;
		public ParticleSystem waterEffect;
		public float sprayDistance = 10f;
		public float sprayRadius = 0.05f;

		public bool ShowerIsRunning { get; private set; }

		void Awake()
		{
			if (rootTrans == null)
			{
				rootTrans = transform;
			}
			if (nozzleTrans == null)
			{
				nozzleTrans = rootTrans;
			}
		}

		public void ShowerStart()
		{
			ShowerIsRunning = true;
			if (waterEffect != null)
			{
				waterEffect.Play();
			}
		}

		public void ShowerEnd()
		{
			ShowerIsRunning = false;
			if (waterEffect != null)
			{
				waterEffect.Stop();
			}
		}

		void Update()
		{
			if (!ShowerIsRunning || OnShowerCollision == null)
			{
				return;
			}
			RaycastHit hit;
			if (Physics.Raycast(new Ray(nozzleTrans.position, nozzleTrans.forward), out hit, sprayDistance))
			{
				OnShowerCollision(new Bounds(hit.point, Vector3.one * sprayRadius * 2f));
			}
		}
	}
}
