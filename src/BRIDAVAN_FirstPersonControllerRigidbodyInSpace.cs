/*
 * Flies the player freely outside the ship. Update turns the body with the mouse; FixedUpdate
 * damps velocity each step and, while the player is alive, adds thrust and roll torque from the
 * keys. InitializeController, also run from Start, unparents the body and makes it a heavy, freely
 * rotating rigidbody with a small collider. TransitionToControllersInsideShip starts a coroutine
 * that glides the body onto the ship model's deck plane, turns it upright and lowers the walking
 * controller's camera, then sets transitionToInsideReady. As an IEnemyTarget, it forwards alive
 * state and damage to the shared player.
 */
using System.Collections;
using UnityEngine;

public class BRIDAVAN_FirstPersonControllerRigidbodyInSpace : MonoBehaviour, IEnemyTarget
{
    [Header("Movement Settings")]
    [SerializeField] private float thrustForce = 10f;
    [SerializeField] private float rollSpeed = 100f;
    /// <summary>
    /// Applied to velocity on every physics step. At 50 steps per second, 0.95^50 ≈ 0.077, so an
    /// unthrusted drift keeps about 8% of its speed after one second.
    /// </summary>
    [SerializeField] private float dampingFactor = 0.95f;

    [Header("Input Sensitivity")]
    [SerializeField] private float mouseSensitivity = 2f;
    /// <summary>
    /// The landing coroutine sets this to 0.5 before it rotates.
    /// </summary>
    [SerializeField] private float rotationDuration = 0.25f;
    [SerializeField] private bool invertY;
    [SerializeField] private AnimationCurve rotationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    private Rigidbody rb;
    private Quaternion targetRotation;

    public CapsuleCollider capsuleCollider;

    /// <summary>
    /// False while the landing coroutine runs and true once both position and camera have arrived,
    /// so other code can poll it.
    /// </summary>
    public bool transitionToInsideReady;
    private void Start()
    {
        if(rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        if (capsuleCollider == null)
        {
            capsuleCollider = GetComponent<CapsuleCollider>();
        }

        // Without a Rigidbody, the component disables itself before any physics setup or
        // InitializeController runs.
        if (rb == null)
        {
            Debug.LogError("RigidBody component required for SpaceFlightController!");
            enabled = false;
            return;
        }

        rb.useGravity = false;
        targetRotation = transform.rotation;

        InitializeController();
    }

    public void TransitionToControllersInsideShip()
    {
        StartCoroutine(Coroutine_TransitionToControllersInsideTheShip());
    }

    IEnumerator Coroutine_TransitionToControllersInsideTheShip()
    {
        transitionToInsideReady = false;

        // If the downward ray misses the deck plane, the target stays the current position, so
        // only the camera condition can hold the loop open.
        Vector3 groundTargetPosition = this.transform.position;
        Plane groundPlane = new Plane(S_GeneralControl.instance.s_ShipController.playerShipModel.transform.up, S_GeneralControl.instance.s_ShipController.playerShipModel.transform.position);

        Ray ray = new Ray(this.transform.position, -S_GeneralControl.instance.s_ShipController.playerShipModel.transform.up);
        float distance;
        if (groundPlane.Raycast(ray, out distance))
        {
            groundTargetPosition = ray.GetPoint(distance);
        }

        bool salir = false;
        float elapsedTime = 0;
        rotationDuration = 0.5f;
        while (!salir)
        {
            // Measured before this frame's move, so both the camera trigger and the finish check
            // use the distance at the start of the frame.
            float distanceFromMyPositionToTarget = Vector3.Distance(transform.position, groundTargetPosition);

            Debug.Log("DRAWING LINE RAY, Distance: " + Vector3.Distance(transform.position, groundTargetPosition));
            Debug.DrawLine(transform.position, groundTargetPosition, Color.green);
            // Moves at 3 units per second; ending needs both the position within 0.15 and the
            // camera within 0.1 of the walking camera height.
            transform.position = Vector3.MoveTowards(transform.position, groundTargetPosition, 3 * Time.deltaTime);

            // elapsedTime is advanced after t is computed, so t starts at 0 and the curve is
            // sampled only while below rotationDuration; afterwards the loop only moves.
            if(elapsedTime < rotationDuration)
            {
                float t = elapsedTime / rotationDuration;
                float curveValue = rotationCurve.Evaluate(t);
                elapsedTime += Time.deltaTime;

                // Interpolar suavemente hacia el objetivo
                Vector3 targetUp = Vector3.Slerp(
                    transform.up,
                    S_GeneralControl.instance.s_ShipController.playerShipModel.transform.up,
                    curveValue
                );

                // Applying the shortest-arc turn on top of the current rotation tilts the body
                // upright while keeping its heading.
                transform.rotation = Quaternion.FromToRotation(transform.up, targetUp) * transform.rotation;

            }

            // The camera starts lowering only within 1 unit of the target, moving 3 units/s toward
            // cameraHeight on the walking controller's camera.
            if (distanceFromMyPositionToTarget < 1f)
            {
                S_GeneralControl.instance.s_firstPersonController.playerCamera.transform.localPosition = Vector3.MoveTowards(S_GeneralControl.instance.s_firstPersonController.playerCamera.transform.localPosition, Vector3.up * S_GeneralControl.instance.s_firstPersonController.cameraHeight, 3 * Time.deltaTime);
            }

            bool reachedPosition = distanceFromMyPositionToTarget < 0.15f;
            bool hasFinishedCameraTranslation = Vector3.Distance(S_GeneralControl.instance.s_firstPersonController.playerCamera.transform.localPosition, Vector3.up * S_GeneralControl.instance.s_firstPersonController.cameraHeight) < 0.1f;

            if (reachedPosition && hasFinishedCameraTranslation)
            {
                salir = true;
            }

            // Yielding null resumes the loop once per frame, so Time.deltaTime matches the step.
            yield return null;
        }

        transitionToInsideReady = true;
    }

    public void InitializeController()
    {
        if(rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        if (capsuleCollider == null)
        {
            capsuleCollider = GetComponent<CapsuleCollider>();
        }

        // Unparenting stops the ship's motion from carrying the body; the first child is recentred
        // on the pivot.
        transform.parent = null;
        transform.GetChild(0).localPosition = Vector3.zero;

        this.rb.freezeRotation = false;
        // With mass 100, the default Force mode turns thrustForce 10 into 0.1 units/s² of
        // acceleration.
        this.rb.mass = 100;
        this.rb.linearDamping = 0.01f;
        this.rb.angularDamping = 0.6f;
        // The small, centred capsule replaces the walking capsule that sits above the pivot.
        this.capsuleCollider.height = 0.25f;
        this.capsuleCollider.center = Vector3.zero;
    }

    void Update()
    {
        if (S_GeneralControl.instance.player.isAlive)
        { 
            float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
            // With invertY off, the factor is -1, so mouse-up gives a negative turn about local
            // right, which pitches the nose up.
            float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * (invertY ? 1 : -1);

            // Both turns use local axes, so yaw and pitch follow the current roll.
            transform.Rotate(Vector3.up, mouseX);
            transform.Rotate(Vector3.right, mouseY);
        }
    }

    void FixedUpdate()
    {
        // Damping runs before input and even when the player is dead, so the body always slows
        // down.
        rb.linearVelocity *= dampingFactor;

        Vector3 movement = Vector3.zero;
        Vector3 roll = Vector3.zero;

        if (S_GeneralControl.instance.player.isAlive)
        {
            if (Input.GetKey(KeyCode.W)) movement += transform.forward;
            if (Input.GetKey(KeyCode.S)) movement -= transform.forward;
            if (Input.GetKey(KeyCode.A)) movement -= transform.right;
            if (Input.GetKey(KeyCode.D)) movement += transform.right;

            if (Input.GetKey(KeyCode.Space)) movement += transform.up;
            if (Input.GetKey(KeyCode.LeftControl)) movement -= transform.up;

            if (Input.GetKey(KeyCode.Q)) roll = transform.forward;
            // Checked after Q, so E wins when both are held.
            if (Input.GetKey(KeyCode.E)) roll = -transform.forward;
        }

        // Opposite keys cancel to zero and give no thrust; normalising makes diagonal thrust as
        // strong as single-axis thrust.
        if (movement.magnitude > 0.1f)
        {
            rb.AddForce(movement.normalized * thrustForce);
        }

        // Torque is zero when neither roll key is held.
        rb.AddTorque(roll * rollSpeed);
    }

    #region EnemyAI 
    public bool IsAlive()
    {
        return S_GeneralControl.instance.player.isAlive;
    }

    public void DealDamage(float damage)
    {
        S_GeneralControl.instance.player.DamagePlayer(damage);
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public Transform GetTransform()
    {
        return transform;
    }
    #endregion
}
