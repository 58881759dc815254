/*
 * Flies the player ship as a physics body while the global control mode is Ship. Update reads
 * keyboard and mouse input into fields, and FixedUpdate turns them into forces and torques, then
 * damps and clamps the velocity. Awake adds a Rigidbody to playerShip, turns off gravity, sets a
 * high mass, locks the cursor and places the ship camera in its inside container. The middle mouse
 * button toggles the camera between the inside and outside containers, and
 * PlayerLeavesCaptainsSeat resets the camera and stops all motion. Forces act along parentObject's
 * axes, which default to this object's transform.
 */
using UnityEngine;

public class S_ShipController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform parentObject;
    [SerializeField] private bool invertYAxis = false;

    [Header("Movement Settings")]
    [SerializeField] private float thrustForce = 20f;         // Fuerza de avance
    [SerializeField] private float reverseForce = 10f;        // Fuerza de retroceso
    [SerializeField] private float strafeForce = 15f;         // Fuerza de movimiento lateral
    [SerializeField] private float verticalForce = 15f;       // Fuerza de movimiento vertical (espacio/ctrl)
    [SerializeField] private float rollForce = 5f;
    [SerializeField] private float rotationSpeed = 2f;        // Velocidad de rotación general
    /// <summary>
    /// Multiplies linear and angular velocity on every physics step; at 0.95 and 50 steps per
    /// second, velocity falls to about 8% after one second with no input.
    /// </summary>
    [SerializeField] private float dampingFactor = 0.95f;     // Factor de amortiguación para detenerse
    /// <summary>
    /// Braking pushes against the velocity with a force equal to the velocity times this value.
    /// </summary>
    [SerializeField] private float brakingForce = 5f;         // Fuerza de frenado automático

    [Header("Controls Sensitivity")]
    [SerializeField] private float mouseSensitivityX = 2f;
    [SerializeField] private float mouseSensitivityY = 2f;

    [Header("Speed Limits")]
    [SerializeField] private float maxSpeed = 50f;
    [SerializeField] private float maxRotationSpeed = 3f;

    public bool cameraInside = true;
    public GameObject playerShip;
    public GameObject playerShipModel;
    public Transform centerOfTheShip;
    public Transform shipCameraTransform;
    public Transform shipCameraContainerInsideShip;
    public Transform shipCameraContainerOutsideShip;
    public M_ShipStatusData shipStatusData;

    private Rigidbody rb;
    private Camera playerCamera;

    // Input values
    private float forwardInput;
    private float strafeInput;
    private float verticalInput;
    private float rollInput;
    private float mouseX;
    private float mouseY;
    private bool isBraking;

    private void Awake()
    {
        // Looks the object up by its exact name and overwrites any inspector value; if no object
        // has that name, reading .transform throws.
        centerOfTheShip = GameObject.Find("KeyPosition_PlayerShip_Center").transform;

        // Every physics method checks rb for null before using it.
        rb = playerShip.AddComponent<Rigidbody>();
        playerCamera = Camera.main;

        // Zeroing the local position and rotation puts the camera exactly on the container's pose.
        shipCameraTransform.parent = shipCameraContainerInsideShip;
        shipCameraTransform.localPosition = Vector3.zero;
        shipCameraTransform.localEulerAngles = Vector3.zero;

        if (parentObject == null)
        {
            parentObject = transform;
        }

        if (rb != null)
        {
            rb.useGravity = false;
            rb.linearDamping = 0f;
            rb.angularDamping = 0.5f;
            // With this mass, forces give small accelerations: the default thrust of 20
            // accelerates the ship by 0.002 units per second squared.
            rb.mass = 10000;
        }

        // Ocultar cursor
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void ChangeToCameraInside()
    {
        cameraInside = true;
        shipCameraTransform.parent = shipCameraContainerInsideShip;
        shipCameraTransform.localPosition = Vector3.zero;
        shipCameraTransform.localEulerAngles = Vector3.zero;
    }

    public void ChangeToCameraOutside()
    {
        cameraInside = false;
        shipCameraTransform.parent = shipCameraContainerOutsideShip;
        shipCameraTransform.localPosition = Vector3.zero;
        shipCameraTransform.localEulerAngles = Vector3.zero;
    }

    private void Update()
    {
        // Input is read only in Ship mode; FixedUpdate uses the same check, so stale input values
        // are never applied in other modes.
        if (S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.Ship)
        {
            GetPlayerInput();
            if (Input.GetMouseButtonDown(2))
            {
                if (cameraInside)
                {
                    ChangeToCameraOutside();
                }
                else
                {
                    ChangeToCameraInside();
                }
            }
        }
    }

    public void PlayerLeavesCaptainsSeat()
    {
        ChangeToCameraInside();
        // Zeroing both velocities leaves the ship stopped where the player left the seat.
        rb.angularVelocity = Vector3.zero;
        rb.linearVelocity = Vector3.zero;
    }

    private void FixedUpdate()
    {
        if (S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.Ship)
        {
            // Forces are added, velocity is damped, rotation torque is added, and the clamp is
            // applied last, to the damped velocity, before this step's queued forces take effect.
            ApplyMovementForces();
            ApplyRotation();
            ApplySpeedLimits();
        }
    }

    private void GetPlayerInput()
    {
        // Movimiento incremental hacia adelante/atrás
        forwardInput = 0f;
        // W wins over S when both are held, and forward input is always full or zero, never
        // analog.
        if (Input.GetKey(KeyCode.W))
        {
            forwardInput = 1f;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            forwardInput = -1f;
        }

        // Movimiento lateral (A/D)
        strafeInput = Input.GetAxis("Horizontal");

        // Subir/bajar (Space/Control)
        verticalInput = 0f;
        // Space wins over Left Control when both are held.
        if (Input.GetKey(KeyCode.Space))
        {
            verticalInput = 1f;
        }
        else if (Input.GetKey(KeyCode.LeftControl))
        {
            verticalInput = -1f;
        }

        rollInput = 0;

        // E rolls negative and Q positive about the forward axis, and E wins if both are held.
        if (Input.GetKey(KeyCode.E))
        {
            rollInput = -1;
        }
        else if (Input.GetKey(KeyCode.Q))
        {
            rollInput = 1;
        }

        // Input del mouse
        mouseX = Input.GetAxis("Mouse X") * mouseSensitivityX;
        // Mouse Y is negated unless invertYAxis is set, then scaled by the sensitivity for its
        // axis.
        mouseY = Input.GetAxis("Mouse Y") * mouseSensitivityY * (invertYAxis ? 1 : -1);

        // Botón para frenado
        isBraking = Input.GetKey(KeyCode.X);
    }

    private void ApplyMovementForces()
    {
        if (rb == null) return;

        // Calcular la dirección de la fuerza basada en la orientación de la nave
        Vector3 forceDirection = Vector3.zero;

        // Fuerza de avance/retroceso
        if (forwardInput > 0)
        {
            // Forward movement uses thrustForce and backward uses reverseForce; the sign of the
            // input gives the direction.
            forceDirection += parentObject.forward * forwardInput * thrustForce;
        }
        else if (forwardInput < 0)
        {
            forceDirection += parentObject.forward * forwardInput * reverseForce;
        }

        // Movimiento lateral
        forceDirection += parentObject.right * strafeInput * strafeForce;

        // Movimiento vertical
        forceDirection += parentObject.up * verticalInput * verticalForce;

        // Aplicar fuerza
        rb.AddForce(forceDirection);

        // Frenado (si se presiona la tecla de frenado)
        if (isBraking)
        {
            // Because the force scales with velocity, braking weakens as the ship slows down.
            rb.AddForce(-rb.linearVelocity * brakingForce);
        }

        // Roll torque acts about the ship's forward axis.
        rb.AddTorque(parentObject.forward * rollInput * rollForce);


        // Aplicar amortiguación para simular resistencia del espacio
        rb.linearVelocity *= dampingFactor;
        // Damping is applied straight to the velocity every step, whatever the input, so with a
        // factor below 1 the ship coasts to a stop.
        rb.angularVelocity *= dampingFactor;
    }

    /// <summary>
    /// Mouse movement becomes torque rather than a set rotation, so the turn rate builds up and
    /// continues until damping and the angular clamp reduce it.
    /// </summary>
    private void ApplyRotation()
    {
        if (rb == null) return;

        // Aplicar rotación vertical (sobre el eje local X de la nave)
        rb.AddTorque(parentObject.right * mouseY * rotationSpeed);

        // Aplicar rotación horizontal (sobre el eje local Y de la nave)
        rb.AddTorque(parentObject.up * mouseX * rotationSpeed);
    }

    private void ApplySpeedLimits()
    {
        if (rb == null) return;

        // Limitar velocidad lineal
        if (rb.linearVelocity.magnitude > maxSpeed)
        {
            // Scales the velocity to exactly maxSpeed and keeps its direction; for example,
            // (60,0,80) has magnitude 100 and becomes (30,0,40).
            rb.linearVelocity = rb.linearVelocity.normalized * maxSpeed;
        }

        // Limitar velocidad angular
        if (rb.angularVelocity.magnitude > maxRotationSpeed)
        {
            rb.angularVelocity = rb.angularVelocity.normalized * maxRotationSpeed;
        }
    }

    // Método público para obtener la velocidad actual
    public float GetCurrentSpeed()
    {
        // Returns 0 when there is no Rigidbody.
        return rb != null ? rb.linearVelocity.magnitude : 0f;
    }

    // Método público para obtener la velocidad como vector
    public Vector3 GetVelocity()
    {
        return rb != null ? rb.linearVelocity : Vector3.zero;
    }

    // Método para bloquear/desbloquear el cursor
    public void SetCursorLock(bool locked)
    {
        // Hides the cursor when it is locked and shows it when it is unlocked.
        Cursor.lockState = locked ? CursorLockMode.Locked : CursorLockMode.None;
        Cursor.visible = !locked;
    }
}
