/*
 * Moves the anchor to a given point with a fixed tilt, and skips the update when the point is
 * unchanged.
 */
using UnityEngine;
using AlnoLor;

public class AnchorObj : MonoBehaviour
{
    public void SetPosition(Vector3 fromPos, Vector3 pos)
    {
        if (pos == transform.position)
        {
            return;
        }
        var rotation = Quaternion.Euler(0, 180, 30);
        transform.SetPositionAndRotation(pos, rotation);
    }
}
