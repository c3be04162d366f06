/*
 * Lets the player build and remove grid-snapped blocks, one horizontal layer at a time. A Hit
 * message either sends a struck cube back to a pool keyed by prefab path, or places a block of the
 * chosen cube type at the snapped position; if that cell is already filled, the block there is
 * removed instead. Movement messages raise or lower the controller together with its stage
 * counter. Cubes are grouped by the stage they were placed on, so other stages can be shown half
 * transparent. The cube choice comes from the profile's cube data, which is set only when
 * ProfileLoaded arrives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.CRAFT
{
    public class FieldController : StaticBehaviour, IFieldController
    {	
        [SerializeField]
        private Vector3 startPosition = new Vector3(0.5f, 0, 0.5f);
        [SerializeField]
        private float size = 1;
        [SerializeField]
        private GameObject plane;

        private int stage = 0;
        private bool transparent = true;
        private DataCubes dataCubes;

        /// <summary>
        /// Cubes grouped by the stage value that was current when they were placed; used only for
        /// tinting layers.
        /// </summary>
        private Dictionary<int, List<GameObject>> cubesByStages = new Dictionary<int, List<GameObject>>();

        #region private

        /// <summary>
        /// Every active placed cube, searched by position in TryGetValue.
        /// </summary>
        private List<GameObject> Field
        {
            get
            {
                if (field == null)
                {
                    field = new List<GameObject>();
                }
                return field;
            }
        }
        private List<GameObject> field;

        /// <summary>
        /// Pool of inactive cubes keyed by GameObject name, which GetBlock sets to the prefab path.
        /// </summary>
        private Dictionary<string, List<GameObject>> Pull
        {
            get
            {
                if (pull == null)
                {
                    pull = new Dictionary<string, List<GameObject>>();
                }
                return pull;
            }
        }
        private Dictionary<string, List<GameObject>> pull;

        #endregion

		public override void Reaction(Message message, params object[] parameters)
        {
			base.Reaction(message, parameters);

            switch (message)
            {
                case Message.Hit:

                    GameObject cube = parameters.Get<GameObject>(0);

                    // A hit on an object tagged Cube removes it; any other hit places a block at
                    // the Vector3 taken from the parameters.
                    if (cube != null && cube.tag == "Cube")
                    {
                        PutIntoPull(cube);
                    }
                    else
                    {
                        CreateBlock(parameters.Get<Vector3>(0));
                    }

                    break;
                case Message.ProfileLoaded:

                    dataCubes = this.GetDatas<DataCubes>(ReferenceType.Cubes);

                    break;
                case Message.Movement:

                    // The controller moves by the same integer as the stage, so the one-unit
                    // height checks in CreateBlock and PutIntoPull follow the active layer.
                    transform.position += Vector3.up * parameters.Get<int>(0);

                    List<GameObject> list = null;
                    
                    // Before the stage changes, the layer being left is dimmed to half alpha in
                    // transparent mode, and then the layer entered is made opaque. Example: stage
                    // 0 with a move of 1 dims stage 0 and brightens stage 1.
                    if (transparent && cubesByStages.TryGetValue(stage, out list))
                    {
                        Color alpha = Color.white;
                        alpha.a = 0.5f;
                        foreach (GameObject cbe in list)
                        {
                            cbe.GetComponentInChildren<Renderer>().material.color = alpha;
                        }
                    }

                    stage += parameters.Get<int>(0);

                    if (cubesByStages.TryGetValue(stage, out list))
                    {
                        Color alpha = Color.white;
                        foreach (GameObject cbe in list)
                        {
                            cbe.GetComponentInChildren<Renderer>().material.color = alpha;
                        }
                    }
                    

                    break;
                case Message.Button:

                    ButtonMode buttonMode = parameters.Get<ButtonMode>(0);

                    if (buttonMode == ButtonMode.Up)
                    {

                        ButtonKey buttonKey = parameters.Get<ButtonKey>(0);

                        switch (buttonKey)
                        {
                            case ButtonKey.Use:

                                // Tints every stage except the current one: half alpha when
                                // transparency is switched on, opaque when it is switched off.
                                transparent = !transparent;

                                Color color = Color.white;
                                color.a = transparent ? 0.5f : 1;

                                foreach (var item in cubesByStages)
                                {
                                    foreach (var stageCube in item.Value)
                                    {
                                        if (item.Key == stage)
                                            continue;

                                        stageCube.GetComponentInChildren<Renderer>().material.color = color;
                                    }
                                }

                                break;
                            case ButtonKey.Tab:

                                if (plane != null)
                                {
                                    plane.SetActive(!plane.activeSelf);
                                }

                                break;
                            default:
                                break;
                        }
                    }

                    break;
                default:
                    break;
            }

		}

		#region MonoBehaviour

		private void Start()
		{
			// Registers for UI and Input messages; OnDestroy removes both.
			this.AddSubscriber(StaticType.UI);
			this.AddSubscriber(StaticType.Input);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			this.RemoveSubscriber(StaticType.UI);
			this.RemoveSubscriber(StaticType.Input);
		}

		#endregion

		#region IField implementation

		/// <summary>
		/// Snaps to a grid cell by truncating each coordinate to a multiple of size. For negative x
		/// or z it then subtracts 1, since truncation goes toward zero. Example with size 1: x =
		/// 2.7 gives 2, and x = -0.3 gives 0 and then -1. y gets no such step.
		/// </summary>
		private Vector3 GetPosition(Vector3 position)
        {
            float x = size * (int)(position.x / size);
            if (position.x < 0)
            {
                x -= 1;
            }

            float y = size * (int)((position.y) / size);

            float z = size * (int)((position.z) / size);

            if (position.z < 0)
            {
                z -= 1;
            }

            position.Set(x, y, z);

            return position;
        }

        private void PutIntoPull(GameObject cubeInstance)
        {
            // Only cubes within one unit of the controller's height, that is the active layer, can
            // be removed.
            if (Mathf.Abs(cubeInstance.transform.position.y - transform.position.y) >= 1) return;

            string key = cubeInstance.name;

            List<GameObject> cubes = null;

            if (!Pull.TryGetValue(key, out cubes))
            {
                cubes = new List<GameObject>();

                Pull[key] = cubes;
            }

            Pull[key].Add(cubeInstance);

            cubeInstance.SetActive(false);

            // The cube leaves Field and is reset to opaque white, so a reused cube doesn't keep a
            // stage tint. Only the current stage's list drops it.
            Field.Remove(cubeInstance);

            cubeInstance.GetComponentInChildren<Renderer>(true).material.color = Color.white;

            List<GameObject> list = null;
            if (cubesByStages.TryGetValue(stage, out list))
            {
                list.Remove(cubeInstance);
            }
        }

        private GameObject GetBlock(string path)
        {
            List<GameObject> cubes = null;
            GameObject cube = null;
            // Reuses the first pooled cube for this path. Otherwise it loads the prefab and names
            // the instance after the path, so PutIntoPull later files it in the matching pool.
            if (Pull.TryGetValue(path, out cubes) && cubes.Count > 0)
            {
                cube = cubes[0];
                cubes.RemoveAt(0);
            }
            else
            {
                GameObject blockReference = ResourcesLoader.Load<GameObject>(path);

                cube = Instantiate(blockReference);

                cube.name = path;
            }

            return cube;
        }

        private bool TryGetValue(Vector3 key, out GameObject result)
        {
            result = null;

            foreach (var item in Field)
            {
                // Linear scan in which any position within 0.1 of the snapped cell counts as the
                // same cell.
                if (Vector3.Distance(item.transform.position, key) < 0.1f)
                {
                    result = item;
                    return true;
                }
            }

            return false;
        }

        public void CreateBlock(Vector3 position)
        {
            if (Mathf.Abs(position.y - transform.position.y) >= 1) return;

            Vector3 _position = GetPosition(position);

            GameObject result = null;

            // An occupied cell is cleared rather than stacked, so hitting a filled cell removes
            // its block.
            if (TryGetValue(_position, out result))
            {
                PutIntoPull(result);
            }
            else
            {
                // Uses the chosen cube's prefab path, so dataCubes must already have been set by
                // ProfileLoaded.
                result = GetBlock(dataCubes.Current.Prefab);

                result.SetActive(true);

                result.transform.position = _position;

                Field.Add(result);

                List<GameObject> list = null;
                if (!cubesByStages.TryGetValue(stage, out list))
                {
                    list = new List<GameObject>();
                    cubesByStages[stage] = list;
                }

                list.Add(result);
            }
        }

        #endregion
    }
}
