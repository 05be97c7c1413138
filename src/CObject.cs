using UnityEngine;

/// <summary>
/// Base of the level objects (portals, flippers, machines, pickups). Each registers itself with
/// LevelDetails on Start, which activates, ticks and resets it: a collectable one in the level's
/// list, a gadget in the persistent list, where every object is ticked, not only collectables. A
/// collectable one gives the first car that touches it a random weapon, and stays collected until
/// the level resets it.
/// </summary>
public class CObject : MonoBehaviour
{
    public enum CObjectState
    {
        CObjectState_Idle,
        CObjectState_Collected
    }

    public bool m_active = false;
    public bool m_isCollectable = false;
    public bool m_mustDestroyOnClear = false;
    public CObjectState m_state = CObjectState.CObjectState_Idle;

    // AI cars reserve a pickup they are heading for
    public float reservedTime = 0;
    public int lastReservedBy = -1;

    protected Vector3 _startPos;

    public virtual void Start()
    {
        _startPos = transform.position;
        if (m_isCollectable)
            LevelDetails.RegisterObject(this);
        else
            LevelDetails.RegisterPersistentObject(this);
    }

    public virtual void Tick()
    {
    }

    public virtual void ResetObject()
    {
        m_state = CObjectState.CObjectState_Idle;
        reservedTime = 0;
        lastReservedBy = -1;
        if (m_isCollectable)
            showMesh(true);
    }

    public void Activate()
    {
        m_active = true;
    }

    public void Deactivate()
    {
        m_active = false;
    }

    /// <summary>
    /// Shows or hides every renderer of the object and its children.
    /// </summary>
    protected void showMesh(bool inShow)
    {
        showMesh(transform, inShow);
    }

    /// <summary>
    /// Shows or hides every renderer of a transform and its children.
    /// </summary>
    public static void showMesh(Transform inTransform, bool inShow)
    {
        Renderer r = inTransform.GetComponent<Renderer>();
        if (r != null)
            r.enabled = inShow;
        foreach (Transform t in inTransform)
            showMesh(t, inShow);
    }

    public static bool s_isNearPlayer(Transform inTransform)
    {
        if (Motorcycle_Controller.playerCar == null)
            return false;
        float distance = (inTransform.position - Motorcycle_Controller.playerCar.transform.position).sqrMagnitude;
        return distance < LevelDetails.CObjectDistance * LevelDetails.CObjectDistance;
    }

    void OnTriggerEnter(Collider inCollider)
    {
        if (!m_isCollectable || m_state != CObjectState.CObjectState_Idle)
            return;

        Motorcycle_Controller car = null;
        for (Transform t = inCollider.transform; t != null && car == null; t = t.parent)
            car = t.GetComponent<Motorcycle_Controller>();
        if (car == null)
            return;

        m_state = CObjectState.CObjectState_Collected;
        reservedTime = 0;
        showMesh(false);
        car.setWeapon(Motorcycle_Controller.WeaponType.weapon_random);
    }
}
