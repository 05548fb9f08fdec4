/*
 * Each frame copies the followed transform's x onto this object, keeping its own y and z.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform follow;

    void Update()
    {
        transform.position = new Vector3(follow.position.x, transform.position.y, transform.position.z);
    }
}
