/*
 * Makes this object follow the player's car on the chosen axes. FixedUpdate enables following only
 * while a level is playing, a player car exists and the car is within 50 units on a matched axis.
 * Update then sets each matched axis to the car's coordinate plus offsetVector.
 */
using UnityEngine;

public class SidePortal : MonoBehaviour
{
    public bool matchX;
    public bool matchY;
    public bool matchZ;

    private bool doUpdate;
    private Transform pt;
    private Transform mt;
    public Vector3 offsetVector = Vector3.up;
    private Vector3 pv = Vector3.zero;

    void FixedUpdate()
    {
        if (LevelManager.playing && Motorcycle_Controller.playerCar != null)
        {
            if (mt == null)
                mt = transform;

            pt = Motorcycle_Controller.playerCar.transform;
            pv = pt.position;
            float X = Mathf.Abs(pv.x - mt.position.x);
            float Y = Mathf.Abs(pv.y - mt.position.y);
            float Z = Mathf.Abs(pv.z - mt.position.z);

            // Reset on each physics step, so with only matchX set, a car 60 units away in x stops
            // the following.
            doUpdate = false;

            if (matchX && X < 50f)
            {
                doUpdate = true;
            }
            if (matchY && Y < 50f)
            {
                doUpdate = true;
            }
            if (matchZ && Z < 50f)
            {
                doUpdate = true;
            }
        }
        else
        {
            doUpdate = false;
        }
    }

    void Update()
    {
        // This guard also keeps mt and pt, which are assigned only in FixedUpdate, from being read
        // before they are set.
        if (!doUpdate) return;

        Vector3 targetposition = mt.position;

        if (matchX)
        {
            targetposition.x = pt.position.x + offsetVector.x;
        }
        if (matchY)
        {
            targetposition.y = pt.position.y + offsetVector.y;
        }
        if (matchZ)
        {
            targetposition.z = pt.position.z + offsetVector.z;
        }
        transform.position = targetposition;
    }
}
