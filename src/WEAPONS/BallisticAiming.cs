/*
 * Computes a ballistic arc for a cannon, with angles in radians. The launch speed is
 * sqrt(g·maxDistance), the speed whose 45° range equals maxDistance. GetAngle picks an elevation
 * that reaches the target, and GetBallisticTarget fills points with countPoint samples along the
 * parabola.
 */
using UnityEngine;


namespace CyreLor.WEAPONS
{
	public static class BallisticAiming
	{
		private static float g = 9.8f;

		
		public static Vector3[] GetBallisticTarget(Vector3 turret, Vector3 cannonForward, Vector3 cannon, Vector3 target, float maxDistance, float maxAngle, float minAngle, int countPoint, 
			Vector3[] points)
		{
			float L = Mathf.Sqrt((target.x - cannon.x) * (target.x - cannon.x) + (target.z - cannon.z) * (target.z - cannon.z));
			float h = target.y - cannon.y;
			
			Vector3 dir = new Vector3(target.x - cannon.x, 0, target.z - cannon.z);
			dir.Normalize ();
			
			// If the target is horizontally closer than the cannon is to the turret, the cannon's
			// flattened forward is used as the direction instead.
			if (L < Vector3.Distance(cannon, turret))
			{
				dir = cannonForward; 
				dir.y = 0;
			}

			float speed = Mathf.Sqrt(g * maxDistance);
			// Shortest reachable range at minAngle. For example, maxDistance 40 and minAngle 0.2
			// give 40·sin(0.4) ≈ 15.6, and nearer targets are pushed out to that range.
			float length = Mathf.Abs(speed * speed * Mathf.Sin(2 * minAngle) / g); 
		
			if (L < length)
				L = length;
		
			int N = countPoint - 1;
			
			float angle = GetAngle(L, h, speed, minAngle, maxAngle);
			
			// Beyond maxDistance, the 45° shot at full range is used.
			if (L > maxDistance)
			{
				angle = Mathf.PI / 4; 
				L = maxDistance;
			}

			points[0] = cannon; 
			float a = (g * 0.5f) / (speed * speed * Mathf.Cos (angle) * Mathf.Cos (angle));

			// points needs at least countPoint elements. Index 0 is the cannon, and the last
			// index, countPoint−1, lies at distance L.
			for (int i = 1; i < N + 1; i++)
			{
				float distance = i * L / N;
				float height = distance * Mathf.Tan (angle) - a * distance * distance;
				Vector3 direction = new Vector3 (distance * dir.x, height, distance * dir.z);
			
				points[i] = cannon + direction;
			}

			return points;
		}

		public static float GetAngle(float length, float height, float speed, float minAngle, float maxAngle)
		{
			// Solves b·t² + c1·t + c2 = 0 for t = tan(angle), derived from height = L·t −
			// gL²(1+t²)/(2v²). For example, L 40, height 0 and v² 392 give b = c2 = 15680, c1 =
			// −31360, d = 0, so t = 1 and the angle is 45°.
			float b = g * length * length;
			float c1 = -length * (2 * speed * speed);
			float c2 = b + height * (2 * speed * speed);
			float d = c1 * c1 - 4 * b * c2;
			float angle = 0;
			float tan = 0;
			
			if (d >= 0)
			{
				tan = (-c1 + Mathf.Sqrt(d)) / (2 * b);
			}

			angle = Mathf.Atan(tan);

			// The higher root is tried first and replaced by the lower root if it exceeds
			// maxAngle. When d < 0, tan stays 0 and the clamp below returns minAngle.
			if (angle > maxAngle)
			{
				if (d >= 0)
				{
					tan = (-c1 - Mathf.Sqrt(d)) / (2 * b);
				}

				angle = Mathf.Atan(tan);
			}


			if (angle < minAngle)
				angle = minAngle;

			return angle;
		}
	}
}
