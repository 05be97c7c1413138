using UnityEngine;

/// <summary>
/// Optional damage component of a vehicle. lateStart runs once the vehicle knows its character;
/// the damage itself is in the vehicle art (deforming meshes), which is not part of the scripts,
/// so there is no state to set up here.
/// </summary>
public class CarDamage : MonoBehaviour
{
    public void lateStart()
    {
    }
}
