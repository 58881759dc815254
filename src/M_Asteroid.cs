using UnityEngine;

public class M_Asteroid : MonoBehaviour
{
    Rigidbody myRigidbody;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
        myRigidbody.useGravity = false;
        // Mass scales with the x scale, so an asteroid at scale 2 weighs 20000.
        myRigidbody.mass = 10000 * transform.lossyScale.x;
        myRigidbody.angularDamping = 0;

        myRigidbody.linearVelocity = Random.Range(0.1f, 0.3f) * Random.insideUnitSphere;
        myRigidbody.angularVelocity = Random.Range(0.1f, 0.3f) * Random.insideUnitSphere;
        // Disables itself after setting the initial drift, leaving motion entirely to the physics
        // engine.
        enabled = false;
    }
}
