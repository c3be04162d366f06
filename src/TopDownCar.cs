/*
 * Drives a vehicle built on PController, turning the transform directly and tilting it to match
 * the ground on each physics step. Gravity reads the ground normal below and fills the x and z
 * tilt of anglesRotation. Rotate adds the yaw from steering and applies the whole rotation.
 * CalculateMovement and CalculateVelocity override base hooks that fill the inherited movement and
 * velocity fields. The tank flag decides whether the vehicle can turn on the spot and whether it
 * stops to turn under absolute control.
 */
using UnityEngine;

namespace CyreLor
{    
    public class TopDownCar: PController
    {
        [SerializeField]
        bool tank;
        [SerializeField]
        Transform[] steerWheels;
        [SerializeField]
        LayerMask gravityMask = 0;
        [Header("Debug")]
        [SerializeField]
        Vector3 anglesRotation;

        #region WagonController

        #endregion
        #region TopDownCar

        /// <summary>
        /// Each physics step: ground tilt, then steering with it, then the drive.
        /// </summary>
        private void FixedUpdate()
        {
            Gravity(Time.fixedDeltaTime);
            Rotate(Time.fixedDeltaTime);
            Move(Time.fixedDeltaTime);
        }

        public override void Init(bool tank)
        {
            base.Init(tank);
            this.tank = tank;
        }
        protected override void CalculateMovement()
        {
            var moveZ = axis.z;
            switch (controlType)
            {
                case ControlType.Relative:
                    break;
                case ControlType.Absolute:
                    // The value is an angle in degrees. Beyond 10 degrees off the input direction,
                    // a tank stops and only turns, while a car slows down. At 60 degrees, moveZ is
                    // 1 - 60/125 = 0.52, and from 100 degrees on it stays at the 0.2 floor.
                    var dot = Vector3.Angle(transform.forward, axis);
                    if (dot > 10)
                    {
                        moveZ = tank ? 0 : Mathf.Clamp(1 - dot / 125, 0.2f, 1);
                    }
                    else
                    {
                        // Within 10 degrees, the throttle equals the input strength, so a
                        // half-pushed stick drives at half speed.
                        moveZ = axis.magnitude;
                    }
                    break;
            }
            movement = transform.forward * moveZ * SettingsContainer.GetSetting(SettingName.Speed).current;
        }
        protected override void CalculateVelocity()
        {
            velocity = Rigidbody.velocity;
        }
        protected override void Rotate(float deltaTime)
        {
            var curRotZ = axis.x;
            // Below 5 units per second a car cannot steer, while a tank can. This gate only
            // matters for Relative control, because Absolute recomputes curRotZ below.
            if (Mathf.Abs(velocity.magnitude) < 5 && !tank)
            {
                curRotZ = 0;
            }
            switch (controlType)
            {
                case ControlType.Absolute:
                    float angleSigned = ExtensionMethods.AngleSigned(transform.forward, axis, Vector3.up);
                    // The signed angle is clamped to ±1, so the turn rate is full for an error of
                    // one degree or more and tapers only within the last degree.
                    curRotZ = Mathf.Clamp(angleSigned, -1, 1);
                    break;
                case ControlType.Relative:
                    // Multiplying by the sign of forward input reverses steering when driving
                    // backward. Mathf.Sign returns 1 for 0, so with no throttle the steering is
                    // left as it is.
                    curRotZ = curRotZ * Mathf.Sign(axis.z);
                    break;
            }

            // The yaw per step is AngularSpeed times deltaTime times input: 60 degrees per second
            // at 0.02 s with full input gives 1.2 degrees. The x and z tilt come from Gravity,
            // which runs earlier in the same step.
            anglesRotation.y = deltaTime * SettingsContainer.GetSetting(SettingName.AngularSpeed).current * curRotZ;

            transform.Rotate(anglesRotation);

            if (steerWheels != null)
            {
                for (int i = 0; i < steerWheels.Length; i++)
                {
                    var wheelRot = steerWheels[i].localEulerAngles;
                    // Wheels show 35 degrees at full right input, and input at or below 0.1 leaves
                    // them straight.
                    wheelRot.y = Mathf.Abs(curRotZ > 0.1f ? curRotZ * 35 : 0);
                    steerWheels[i].localEulerAngles = wheelRot;
                }
            }
        }
        protected override void Gravity(float deltaTime)
        {
            RaycastHit hit;
            // The ray starts 5 units above the body and reaches 10 units, so ground up to 5 units
            // below is found. The tilt is the signed angle between the ground normal and the
            // body's up, times deltaTime times 3. A 10-degree mismatch gives 0.6 degrees at a 0.02
            // s step.
            if (Physics.Raycast(transform.position + Vector3.up * 5, Vector3.down, out hit, 10f, gravityMask))
            {
                anglesRotation.x = ExtensionMethods.AngleSigned(hit.normal, transform.up, -transform.right) * deltaTime * 3;
                anglesRotation.z = ExtensionMethods.AngleSigned(hit.normal, transform.up, -transform.forward) * deltaTime * 3;
            }
            else
            {
                // With no ground below, tilt correction stops but yaw still applies.
                anglesRotation.x = 0;
                anglesRotation.z = 0;
            }
        }
        #endregion
    }

}
