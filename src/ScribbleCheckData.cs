using System.Collections.Generic;
using UnityEngine;

public class ScribbleCheckData : ScriptableObject
{
    /// <summary>
    /// Check points in the local space of the bubble container.
    /// </summary>
    public List<Vector2> _listCheckPoint = new List<Vector2>();
    public Vector2 _gridSize;
}
