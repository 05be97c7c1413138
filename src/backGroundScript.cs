using UnityEngine;

/// <summary>
/// Keeps a single persistent instance across scene loads. The static flag lasts for the process, so
/// copies in later scenes destroy themselves.
/// </summary>
public class backGroundScript : MonoBehaviour 
{
    private static bool created = false;

    void Awake()
    {
        if (!created)
        {
            // this is the first instance - make it persist
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            // this must be a duplicate from a scene reload - DESTROY!
            Destroy(this.gameObject);
        }
    }

    void Start () {}

    void Update () {}
}
