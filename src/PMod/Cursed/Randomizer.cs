using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PMod.Cursed
{
    /// <summary>
    /// The random level: before a mission's props are sent to the simulation, the props of each
    /// area trade places at random.
    /// </summary>
    public class Randomizer : SingletonMonoBehaviour<Randomizer>
    {
        public bool SHOULD_RANDOMIZE = false;

        private readonly System.Random random = new System.Random();

        public void Randomize()
        {
            GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
            foreach (var sceneTop in gWork.objSceneTop.Where(top => top != null))
            {
                List<Transform> props = sceneTop.GetComponentsInChildren<AttachableProp>(true).Select(p => p.transform).ToList();
                List<Vector3> places = props.Select(p => p.position).OrderBy(_ => random.Next()).ToList();
                for (int i = 0; i < props.Count; i++)
                {
                    props[i].position = places[i];
                }
            }
        }
    }
}
