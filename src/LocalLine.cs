/*
 * Draws a red line on this object while the linked weapon is prepared and hides it once the weapon
 * is used. Start registers the same instance through two subscription calls on the weapon, so
 * WeaponPrepared can arrive with or without points.
 */
using UnityEngine;
using CyreLor.WEAPONS;

namespace CyreLor {
    public class LocalLine : MonoBehaviour, ISubscriber {
        [SerializeField] private WeaponBehavior weapon;
        private LineRenderer line;
        /// <summary>
        /// The getter always returns the fixed tag, while the setter renames the GameObject.
        /// </summary>
        public string Description { get => "[Weapon]"; set => name = value; }

        public void Reaction(Message type, params object[] parameters) {
            switch (type) {
                case Message.WeaponPrepared:
                    // The line is built on the first WeaponPrepared and reused after that; a
                    // WeaponUsed that comes before it finds no line and does nothing.
                    if (line == null) {
                        line = Lines.Create(transform, 1, Color.red, Color.red, 10, 0.03f, 0.01f);

                    }
                    line.enabled = true;
                    Vector3[] pos = parameters.Get<Vector3[]>(0);
                    // The weapon's own WeaponPrepared carries no points; the logic's one does.
                    if (pos == null) break;

                    // Setting the count first makes SetPositions replace the whole line with
                    // exactly these points; for example, three points give a three-point line.
                    line.positionCount = pos.Length;
                    line.SetPositions(pos);
                    break;
                case Message.WeaponUsed:
                    if (line != null) {
                        line.enabled = false;
                    }
                    break;
            }
        }

        private void Start() {
            weapon.AddSubscriber(this);
            weapon.AddSubscriberToWeapon(this);
        }
    }
}
