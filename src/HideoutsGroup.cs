/*
 * Groups the hideout spawners that share a group number and limits how many spawns the group
 * grants through a Clamper counter. It can also draw the group's outline as debug lines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class HideoutsGroup
    {
        [SerializeField] private int group;

        public string name = "Team";

        [SerializeField]
        private Clamper setting = new Clamper(1f,0f,3f);

        /// <summary>
        /// Reading this property changes state: while the counter has not peaked, each read adds 1
        /// and returns true, so every read uses up one spawn.
        /// </summary>
        public bool CanSpawn
        {
            get
            {
                if(!setting.Peaked)
                {
                    setting.current += 1f;

                    return true;
                }

                return false;
            }
        }



        private List<IHideoutSpawner> spawners;

        /// <summary>
        /// The list is created on the first add.
        /// </summary>
        public void AddSpawner(IHideoutSpawner spawner)
        {
            if (spawners == null)
            {
                spawners = new List<IHideoutSpawner>();
            }

            spawners.Add(spawner);
        }


        public void Draw()
        {

            // Nothing is drawn while no spawner is registered.
            if ((spawners==null)||(spawners.Count==0))
            {
                return;
            }


            List<IHideoutSpawner> spawnersArray = new List<IHideoutSpawner>(spawners);


            if(spawnersArray.Count==0)
            {
                IHideoutSpawner[] sps = GameObject.FindObjectsOfType<CyreLor.SCENE.HideoutSpawner>();

                for(int i=0;i<sps.Length;i++)
                {
                    if(sps[i].Group!=group)
                    {
                        continue;
                    }

                    spawnersArray.Add(sps[i]);
                   }
            }
            

            if(spawnersArray.Count==0)
            {
                return;
            }



            // Joins each spawner to the one before it, then closes the loop from the first to the
            // last. For example, spawners A, B and C give lines B-A, C-B and A-C, each drawn in
            // the color of its first endpoint.
            for (int i = 1; i < spawnersArray.Count; i++)
            {
                Debug.DrawLine(spawnersArray[i].Position, spawnersArray[i - 1].Position, spawnersArray[i].GizmosColor);
            }


            Debug.DrawLine(spawnersArray[0].Position, spawnersArray[spawnersArray.Count-1].Position, spawnersArray[0].GizmosColor);
        }
    }
}
