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
        var dir = pos - fromPos;
        var angle = Vector3.SignedAngle(Vector3.up, dir, Vector3.right);
        var rotation = Quaternion.Euler(0, 180 + 0, 30);
        transform.SetPositionAndRotation(pos, rotation);
    }
}
