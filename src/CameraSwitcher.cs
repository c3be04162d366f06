/*
 * Persistent camera switcher that finds every object tagged with the slot tag, makes sure each one
 * has a Unity Camera and a SimpleCamera, and cycles through the registered cameras when the
 * switch-camera button is pressed. Cameras enter the list only through AddCamera. A camera flagged
 * as main there becomes both the current and the main camera. In Start it subscribes to the input
 * and scene-manager senders. After a level load it rescans the slots and deactivates itself, and
 * each deactivation switches back to the main camera. Awake registers it in StaticContainer, and
 * OnDestroy clears that entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CyreLor {
    public class CameraSwitcher : MonoBehaviour , ICameraSwitcher {
		[SerializeField]
		private string slotsTag = "CameraSlot";

		/// <summary>
		/// Applied only to Camera components this class adds to slots. A Camera already on a slot
		/// object keeps its own mask.
		/// </summary>
		[SerializeField]
		private LayerMask cullingMask = 0;

		/// <summary>
		/// The order of registration here sets the cycling order used by NextCamera.
		/// </summary>
		private List<ICamera> cameras;
		/// <summary>
		/// The camera now active. SwitchCameras deactivates it before activating the next one.
		/// </summary>
		private ICamera currentCamera;
		/// <summary>
		/// The camera restored by OnDisable. Set only by AddCamera for a camera whose IsMain is
		/// true.
		/// </summary>
		private ICamera mainCamera;

		#region ISender

		private List<ISubscriber> subscribers;

		public string Description {
			get {
				return "[CameraSwitcher] " + name;
			}
			set {
				name = value;
			}
		}

		public List<ISubscriber> Subscribers {
			get {
				if (subscribers == null) {
					subscribers = new List<ISubscriber>();
				}
				return subscribers;
			}
		}

		public void AddSubscriber( ISubscriber subscriber ) {
			if ( Subscribers.Contains( subscriber ) ) {
				return;
			}
			Subscribers.Add( subscriber );
		}

		public void RemoveSubscriber( ISubscriber subscriber ) {
			Subscribers.Remove( subscriber );
		}

		/// <summary>
		/// Forwards the message and parameters to each subscriber in list order.
		/// </summary>
		public void Event( Message type, params object[] parameters ) {
			for ( int i = 0; i < Subscribers.Count; i++) {
				Subscribers[i].Reaction( type, parameters );
			}
		}

		#endregion
		/// <summary>
		/// LevelLoaded rescans the new scene's slots and then hides the switcher, and the OnDisable
		/// that follows restores the main camera. Respawn also hides it. Destroy shows it, which is
		/// what lets NextCamera act on button presses.
		/// </summary>
		public virtual void Reaction( Message message, params object[] parameters ) {
			switch (message) {
				case Message.LevelLoaded:
					FindSlots();
					gameObject.SetActive( false );
					break;


				case Message.Respawn:
                    gameObject.SetActive(false);
                    break;

				case Message.Destroy:
                    gameObject.SetActive(true);
                    break;

				case Message.Button:
					var mode = parameters.Get<ButtonMode>( 0 );
					switch (mode) {
						case ButtonMode.Down:
							var key = parameters.Get<ButtonKey>(0);
							switch (key) {
								case ButtonKey.SwitchCamera:
									NextCamera(1);
									break;
							}
							break;
					}
					break;
				
			}
		}
		#region IStatic

		public bool IsEmpty {
			get {
				return false;
			}
		}

		public StaticType StaticType {
			get {
				return CyreLor.StaticType.CameraSwitcher;
			}
		}

		public void SaveInstance() {
			StaticContainer.Set(StaticType, this);
		}

		public void DeleteInstance() {
			StaticContainer.Set(StaticType, null);
		}

		#endregion

		protected List<ICamera> Cameras {
			get {
                if (cameras == null) {
                    cameras = new List<ICamera>();
                }
				return cameras;
			}
		}

        #region Unity

        /// <summary>
        /// DontDestroyOnLoad keeps the switcher and its camera list across scene loads, which is
        /// why a LevelLoaded message must rescan the slots.
        /// </summary>
        private void Awake() {
            DontDestroyOnLoad(gameObject);
            SaveInstance();
        }

		/// <summary>
		/// The FindSlots call here covers the scene in which the switcher first appears. Later
		/// scenes are handled by the LevelLoaded reaction.
		/// </summary>
		private void Start() {
            CyreLor.StaticType.Input.AddSubscriber(this);
			CyreLor.StaticType.SceneManager.AddSubscriber(this);
            FindSlots();
		}

		private void OnEnable() {
			ColoredDebug.Log(name + " enable!", this, RichColor.Lime);
		}

		/// <summary>
		/// With a main camera registered, the current camera is turned off and the main one turned
		/// on. Without one, the current camera is just turned off and currentCamera becomes null.
		/// </summary>
		private void OnDisable() {
			ColoredDebug.Log(name + " disable!", this, RichColor.Lime);
			SwitchCameras(mainCamera);
		}

        private void OnDestroy() {
            DeleteInstance();
            CyreLor.StaticType.Input.RemoveSubscriber(this);
			CyreLor.StaticType.SceneManager.RemoveSubscriber(this);
        }

		#endregion

        private void FindSlots() {
			var gms = GameObject.FindGameObjectsWithTag(slotsTag);
			for (int i = 0; i < gms.Length; i++) {
				CreateCameraInSlot(gms[i]);
			}
        }

		/// <summary>
		/// Only missing components are added. An existing Camera keeps its culling mask, and
		/// RegisterInSwitcher runs only for a newly added SimpleCamera, so rescanning the same slot
		/// does not register it again from here.
		/// </summary>
		private void CreateCameraInSlot(GameObject gameObject) {
			var camera = gameObject.GetComponent<Camera>();
			if (camera == null) {
				camera = gameObject.AddComponent<Camera>();
				camera.cullingMask = cullingMask;
			}

			var simpleCamera = gameObject.GetComponent<SimpleCamera>();
			if (simpleCamera == null) {
				simpleCamera = gameObject.AddComponent<SimpleCamera>();
				simpleCamera.RegisterInSwitcher();
			}
		}


        /// <summary>
        /// Duplicates are ignored. A main camera becomes current and main without being activated,
        /// and the last main camera added wins.
        /// </summary>
        public void AddCamera(ICamera camera) {
            if (Cameras.Contains(camera)) {
                return;
            }

            Cameras.Add(camera);

			if ( camera.IsMain ) {
				currentCamera = camera;
				mainCamera = camera;
			}
        }

        /// <summary>
        /// Clears the current or main reference when it points at the removed camera, so a later
        /// switch does not deactivate or restore a camera that is gone.
        /// </summary>
        public void RemoveCamera(ICamera camera) {
            Cameras.Remove(camera);
			if (currentCamera == camera) {
				currentCamera = null;
			}
			if ( mainCamera == camera ) {
				mainCamera = null;
			}
        }


		/// <summary>
		/// Deactivates the previous camera before activating the new one. Passing null only turns
		/// the current camera off.
		/// </summary>
		private void SwitchCameras(ICamera camera) {
			if (currentCamera != null) {
				Debug.Log("Dectivate camera " + currentCamera.Name, this);
				currentCamera.Activate(false);
			}
			currentCamera = camera;
			if (currentCamera != null) {
				Debug.Log("Activate camera " + camera.Name, this);
				currentCamera.Activate(true);
			}
		}

		/// <summary>
		/// Wraps the index: past the end goes to 0, and below zero goes to the last camera. With
		/// three cameras, 3 becomes 0 and -1 becomes 2. The list must not be empty, which
		/// NextCamera checks.
		/// </summary>
		private void SwitchCameras(int index) {
			if ( index >= Cameras.Count ) {
				index = 0;
			}

			if ( index < 0 ) {
				index = Cameras.Count -1;
			}

			Debug.Log("Camera next: ["+ index+"] " + Cameras[index].Name, this);
			SwitchCameras(Cameras[index]);
		}

		/// <summary>
		/// Does nothing while the switcher object is inactive or has no cameras. Otherwise it steps
		/// from the current camera's list position by direction. With cameras A, B, C and B
		/// current, direction 1 selects C.
		/// </summary>
		private void NextCamera( int direction ) {
			if ( !gameObject.activeSelf ) {
				return;
			}

			if ( Cameras.Count == 0 ) {
				return;
			}
			var index = Cameras.IndexOf( currentCamera );
			
			Debug.Log("Camera current: ["+ index+"] " + currentCamera.Name, this);
			index += direction;

			SwitchCameras(index);
		}
    }
}
