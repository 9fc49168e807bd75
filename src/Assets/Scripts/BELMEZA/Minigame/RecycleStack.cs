// The game's own missing class: a pool of instantiated GameObjects, recycled instead of destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace BELMEZA.Minigame
{
    public class RecycleStack
    {
        private readonly Stack<GameObject> recycled = new Stack<GameObject>();

        public GameObject RetrieveOrCreate(GameObject prefab, bool activate)
        {
            GameObject obj = recycled.Count > 0 ? recycled.Pop() : Object.Instantiate(prefab);
            obj.SetActive(activate);
            return obj;
        }

        public void Recycle(GameObject obj)
        {
            obj.SetActive(false);
            recycled.Push(obj);
        }
    }
}
