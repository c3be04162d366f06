/*
 * Steers a camera and its root toward one aiming target at a time, and drops that target when it
 * drifts off-axis or becomes hidden. Init must supply the two transforms before Check or Update
 * runs. Check picks a new target only while none is held, from a list fetched once from the
 * auto-aimer container. Update then turns the camera in pitch and the root in yaw toward the
 * target each frame. The Target setter keeps Active and the target's destroy subscription in step,
 * so a destroyed target clears itself.
 */
namespace CyreLor
{
    using System.Collections.Generic;
    using UnityEngine;


    [System.Serializable]
    public class AutoAimer
    {
        #region Serialize Fields
        [SerializeField]
        private LayerMask mask;
        #endregion

        #region Private Fields
        private Transform root;
        private Transform camera;

        private IAimingTarget target;
        private List<IAimingTarget> targets;

        private Coroutine coroutine;

        private RaycastHit hit;

        [SerializeField]
        private Vector2 axis;
        #endregion

        #region Properties
        /// <summary>
        /// Setting a new value moves the OnDestroyEvent handler from the old target to the new one,
        /// so only the held target can clear it.
        /// </summary>
        private IAimingTarget Target
        {
            get
            {
                return this.target;
            }

            set
            {
                if (this.target != null)
                {
                    this.target.OnDestroyEvent -= this.OnTargetDestroy;
                }

                this.target = value;

                if (this.target != null)
                {
                    this.Active = true;

                    this.target.OnDestroyEvent += this.OnTargetDestroy;
                }

                else
                {
                    this.Active = false;
                }
            }
        }

        public bool Active { get; private set; }
        #endregion

        private void OnTargetDestroy()
        {
            this.Target = null;
        }

        /// <summary>
        /// Recoil lifts the aim point straight up by that many units. The target is kept while it
        /// stays within 6 degrees of the camera's forward and nothing on the mask lies between
        /// them. Check only takes targets under 4 degrees, so a held target has 2 degrees of slack
        /// before it is lost. The returned vector is always zero.
        /// </summary>
        public Vector2 Update(float recoil)
        {
            if (this.Target != null)
            {
                this.Rotate(this.Target.Transform.position + Vector3.up * recoil, this.camera, Vector3.right);
                this.Rotate(this.Target.Transform.position + Vector3.up * recoil, this.root, Vector3.up);

                float angle = Vector3.Angle(this.camera.forward, this.Target.Transform.position - this.camera.transform.position);

                if (angle >= 6)
                {
                    this.Target = null;
                }
                else if (Physics.Linecast(this.camera.position, this.Target.Transform.position, out this.hit, this.mask))
                {
                    this.Target = null;
                }
            }

            return Vector2.zero;
        }

        public void Init(Transform root, Transform camera)
        {
            this.root = root;
            this.camera = camera;
        }

        public void Check()
        {
            if (this.Active)
            {
                return;
            }

            if (this.targets == null)
            {
                this.targets = ExtensionsBase.Instance<IAimer>(StaticType.AutoAimerContainer).Targets;
            }

            IAimingTarget temp = null;
            float min = -1;

            // Targets nearer than 10 units or hidden behind the mask are skipped. Of the rest
            // under 4 degrees, the smallest angle wins, with -1 in min meaning none found yet;
            // angles of 3 and 1.5 give the 1.5 one.
            foreach (IAimingTarget j in this.targets)
            {
                if (Vector3.Distance(j.Transform.position, this.camera.position) < 10)
                {
                    continue;
                }

                if (Physics.Linecast(this.camera.position, j.Transform.position, out this.hit, this.mask))
                {
                    continue;
                }

                float angle = Vector3.Angle(this.camera.forward, j.Transform.position - this.camera.position);

                if (angle < 4)
                {
                    if (min == -1 || min > angle)
                    {
                        temp = j;
                        min = angle;
                    }
                }
            }

            if (temp != null)
            {
                this.Target = temp;
            }
        }

        /// <summary>
        /// Lerps the rotation a deltaTime-times-4 share of the way toward the point, then keeps
        /// only the local Euler angle on the given axis. With axis right, (10, 30, 5) becomes (10,
        /// 0, 0), so the camera only pitches and the root only yaws.
        /// </summary>
        private void Rotate(Vector3 point, Transform transform, Vector3 axis)
        {
            Quaternion rot = transform.rotation;
            rot = Quaternion.Lerp(rot, Quaternion.LookRotation(point - transform.position), Time.deltaTime * 4f);

            transform.rotation = rot;

            transform.localEulerAngles = axis * Vector3.Dot(transform.localEulerAngles, axis);
        }

        public void Draw()
        {
            if (Target != null)
            {
                Debug.DrawLine(camera.position, Target.Transform.position, Color.yellow);
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(Target.Transform.position, 0.15f);
            }
        }
    }
}
