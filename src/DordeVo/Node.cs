namespace DordeVo {
    /// <summary>
    /// A point of a Connector graph; Connector.homeNode and CoreClass.node hold it.
    /// </summary>
    [System.Serializable]
    public class Node {
    }
}
