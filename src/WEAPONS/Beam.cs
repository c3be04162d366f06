/*
 * Continuous beam effect that is active while the fire key is pressed or held and inactive
 * otherwise, driven by Key messages from weaponBehavior. Each frame it scrolls the line material's
 * texture and raycasts up to 50 units along the serialized transform's forward against mask. The
 * line's second point and the impact marker are then placed at the hit distance.
 */
using UnityEngine;


namespace CyreLor.WEAPONS
{
	public class Beam : MonoBehaviour, ISubscriber
	{
		[SerializeField] private LineRenderer line;
		[SerializeField] private WeaponBehavior weaponBehavior;

		/// <summary>
		/// This serialized field hides Component.transform, so the ray starts from whatever
		/// transform is assigned here.
		/// </summary>
		[SerializeField] private Transform transform;
		[SerializeField] private Transform impact;
		private Material material;
		[SerializeField] private LayerMask mask = 0;

		private float speed = 6;
		private Vector2 offset = new Vector2();
		
		private RaycastHit hit = new RaycastHit();
		private Vector3 position = new Vector3();
		
		#region ID
		public string Description
		{
			get
			{
				return name;
			}

			set
			{
				name = value;
			}
		}
		#endregion
		

		#region Subscriber
		public void Reaction(Message type, params object[] parameters)
		{
			if (type != Message.Key)
				return;

			
			ButtonKey key = parameters.Get<ButtonKey>(0);

			if (key != ButtonKey.Fire)
				return;

			ButtonMode mode = parameters.Get<ButtonMode>(0);

			
			if (mode == ButtonMode.Hold || mode == ButtonMode.Press)
			{
				Enable(true);
			}
			else
			{
				Enable(false);
			}
		}
		#endregion
		
		
		private void Start()
		{
			// Renderer.material returns this line's own material instance, so scrolling the offset
			// does not affect other renderers.
			material = line.material;
			if (weaponBehavior != null)
			{
				weaponBehavior.AddSubscriber(this);
			}
			
			// The beam starts inactive. Update stops while the object is inactive, but Reaction
			// still runs because weaponBehavior calls it.
			Enable(false);
		}

		private void Update()
		{
			offset.x += speed * Time.deltaTime;
			material.SetTextureOffset("_MainTex", offset);

			Raycast();
		}
		private void Raycast()
		{
			if (Physics.Raycast(transform.position, transform.forward, out hit, 50, mask))
			{
				// Only z is ever set, so the end point and the impact marker lie straight ahead at
				// the hit distance, or at 50 if nothing is hit.
				position.z = hit.distance;
			}
			else
			{
				position.z = 50;
			}
			
			line.SetPosition(1, position);
			if (impact != null)
			{
				impact.localPosition = position;
			}
		}
		
		private void Enable(bool value)
		{
			gameObject.SetActive(value);
		}
	}

}
