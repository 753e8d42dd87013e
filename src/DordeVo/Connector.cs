/*
 * Declares two serializable data holders: a ScriptableObject linking a Node to other Connectors,
 * and an indexed, toggleable Node entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DordeVo {
    public class Connector : ScriptableObject {
        public Node homeNode;
        public List<Connector> connections;
    }

    [System.Serializable]
    public class CoreClass {
        public int index;
        public bool active;
        public Node node;
    }

}
