/*
 * Each frame moves this object to a random x within 14 units of the camera's x, keeping its own y.
 */
using UnityEngine;

public class RailController : MonoBehaviour
{
    private Transform camTransform;

    void Start()
    {
        camTransform = Camera.main.transform;
    }

    void Update()
    {
        transform.position = new Vector2(camTransform.position.x + Random.Range(-14f, 14f), transform.position.y);
    }
}
