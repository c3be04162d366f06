/*
 * Breaks a unit's listed collider parts off as physics debris when its hit points system reports
 * Destroy, and puts them back on Respawn. In Start, each part gets an empty "Base" anchor beside
 * it that copies its local pose. Restore then re-poses the part from that anchor by index.
 * Detonated parts move into the effects container with a Rigidbody. Restored parts lose it and go
 * back to the Unit_Ally layer.
 */
using UnityEngine;

namespace CyreLor.EFFECTS
{
	public class Detonator : MonoBehaviour, ISubscriber
	{
		[SerializeField] private Collider[] parts;
		[SerializeField] private Transform[] baseTransforms;
		[SerializeField] private float probability = 1f;

		private void Start()
		{
			GetComponent<HitPointsSystem>().AddSubscriber(this);
			// Replaces any serialized array so that anchor i always matches parts[i].
			baseTransforms = new Transform [parts.Length];
			for (int i = 0; i < parts.Length; i++){
				GameObject container = new GameObject (parts[i].name + " Base");
				SetParent (container.transform, parts[i].transform);
				baseTransforms[i] = container.transform;
			}

		}

		/// <summary>
		/// Places target under parent's parent with parent's local pose, making target a sibling at
		/// the same spot rather than a child.
		/// </summary>
		private void SetParent (Transform target, Transform parent)
		{
			target.SetParent(parent.parent);
			target.localRotation = parent.localRotation;
			target.localPosition = parent.localPosition;
		}

		public string Description 
		{ 
			get {
				return name;
			}
			set {name = value;}
		}

		public void Reaction (Message type, params object[] parameters)
		{
			switch (type){
				case Message.Destroy:
					Detonate();
					break;
				case Message.Respawn:
					Restore ();
					break;
			}
		}

		private void Detonate ()
		{
			for (int i = 0; i < parts.Length; i++){
				Detonate (parts[i]);
			}
		}

		private void Restore ()
		{
			for (int i = 0; i < parts.Length; i++){
				Restore (parts[i], i);
			}
		}

		private void Detonate (Collider collider)
		{
			// Each part rolls separately; with probability 0.3, about 70% of parts stay attached.
			if (Random.Range(0f, 1f) > probability) return;
			collider.enabled = true;
			collider.transform.SetParent(ExtensionsBase.Instance<IEffects>(StaticType.Effects).Container);
			collider.gameObject.layer = LayerMask.NameToLayer("Parallel");
			Rigidbody body = collider.gameObject.AddComponent<Rigidbody>();
			body.mass = 300;
			body.AddExplosionForce(150000, transform.position + Random.insideUnitSphere * 3, 10f);
			body.AddTorque(Random.insideUnitSphere * 300000, ForceMode.Impulse);
		}

		private void Restore (Collider collider, int index)
		{
			collider.enabled = false;
			SetParent(collider.transform, baseTransforms[index]);
			// Destroy is deferred to the end of the frame, so the Rigidbody still exists for the
			// rest of this frame.
			Destroy(collider.GetComponent<Rigidbody>());
			collider.gameObject.layer = LayerMask.NameToLayer("Unit_Ally");
		}
	}
}
