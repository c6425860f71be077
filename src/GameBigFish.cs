/*
 * Moves an object in a straight line at a constant velocity per second, independent of frame rate.
 */
using UnityEngine;

public class GameBigFish : MonoBehaviour
{
    public Vector3 speed;

    public void Init()
    {
        
    }
    private void Update()
    {
        transform.position = transform.position + speed * Time.deltaTime;
    }
}
