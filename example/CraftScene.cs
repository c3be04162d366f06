using CyreLor;
using CyreLor.CRAFT;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The CRAFT game's first scene: the common services with the craft profile and the cube
    /// table (the container's fields as the scene holds them), the input service, the building
    /// field with its grid plane and the orbit camera that raycasts clicks onto it.
    /// </summary>
    public static class CraftScene
    {
        public static GameObject Build()
        {
            GameObject services = CommonScene.Build<ProfileCraft, ReferencesContainerCraft, GameManager>("Craft");
            // No scene manager here (the craft tables have no scenes), so no cursor controller, which asks it on every button.
            Object.DestroyImmediate(services.GetComponent<CursorController>());
            Prefabs.Fill(services.GetComponent<ReferencesContainerCraft>(), Resources.Load<TextAsset>("Data/Craft/ReferencesContainerCraft").text);
            Prefabs.Fill(services.AddComponent<InputController>(), "{\"debug\": false, \"sendAimer\": false, \"axisesEnums\": [], \"buttonsEnums\": [\"Use\", \"Tab\", \"LeftArrow\", \"RightArrow\"]}");

            GameObject field = new GameObject("Field");
            GameObject grid = new GameObject("Grid") { tag = "Field" };
            grid.transform.SetParent(field.transform);
            grid.AddComponent<BoxCollider>().size = new Vector3(20, 0.01f, 20);
            grid.transform.localPosition = new Vector3(0.5f, 0, 0.5f);
            Prefabs.Set(field.AddComponent<FieldController>(), "plane", grid);

            GameObject rig = new GameObject("CameraRig");
            GameObject swipe = new GameObject("Swipe");
            swipe.transform.SetParent(rig.transform);
            swipe.transform.localEulerAngles = new Vector3(-40, 0, 0);
            Camera camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.transform.SetParent(swipe.transform);
            camera.transform.localEulerAngles = new Vector3(0, 180, 0);
            FixedCamera fixedCamera = rig.AddComponent<FixedCamera>();
            Prefabs.Fill(fixedCamera, "{\"swipeTransform\": \"Swipe\", \"camera\": \"Swipe/Camera\", \"mask\": -1}");
            return services;
        }
    }
}
