/*
 * Turns each spawned model into a pickup: after the base preparation it adds an ObjectRotation
 * given an upward axis scaled by 5, a trigger sphere of radius 0.5, a SettingsContainer if none
 * exists, and a PickUpBonus.
 */
using UnityEngine;

namespace CyreLor
{
    public class BonusesLoader : GameObjectsLoader
    {
        public override void PrepareModelToSpawn(GameObject model)
        {
            base.PrepareModelToSpawn(model);
            Debug.LogFormat(model, "Prepare Bonus to pick up! {0}", model.name);

            var rotation = model.AddComponent<ObjectRotation>();
            rotation.SetAxis(Vector3.up * 5f);

            var collider = model.AddComponent<SphereCollider>();
            collider.radius = 0.5f;
            collider.isTrigger = true;

            var container = model.GetOrAdd<SettingsContainer>();
            var pickUp = model.AddComponent<PickUpBonus>();
        }
    }
}
