using System.Collections.Generic;
using UnityEngine;

namespace FishSpace {
    /// <summary>
    /// Reuses objects instead of making new ones: Destroy deactivates an instance, and Instantiate
    /// hands back an inactive instance of the same prefab before it makes another.
    /// </summary>
    public static class Pool {
        static readonly Dictionary<GameObject, List<GameObject>> instances = new Dictionary<GameObject, List<GameObject>>();

        public static GameObject Instantiate(GameObject prefab) {
            List<GameObject> list;
            if (!instances.TryGetValue(prefab, out list)) {
                list = new List<GameObject>();
                instances[prefab] = list;
            }
            // Instances destroyed with their scene are forgotten.
            list.RemoveAll(go => go == null);
            foreach (var go in list) {
                if (!go.activeSelf) {
                    go.SetActive(true);
                    return go;
                }
            }
            var made = Object.Instantiate(prefab);
            made.SetActive(true);
            list.Add(made);
            return made;
        }

        public static void Destroy(GameObject go) {
            go.SetActive(false);
        }
    }
}
