using UnityEngine;

/// <summary>
/// Base of the objects that PoolManager hands out and takes back.
/// </summary>
public class Poolable : MonoBehaviour
{
    /// <summary>
    /// Puts the object back in its initial state; PoolManager calls it each time the object is
    /// handed out again.
    /// </summary>
    public virtual void resetPoolable()
    {
    }
}
