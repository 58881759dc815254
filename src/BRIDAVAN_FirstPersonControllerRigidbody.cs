/*
 * Moves a walking player with a Rigidbody inside a ship whose "down" follows the ship model. Each
 * frame, Update points gravityDirection along the model's down axis, reads keyboard and mouse
 * input while the player is alive, and refreshes isGrounded. FixedUpdate then applies its own
 * gravity, steers velocity toward the input and turns the body's up toward minus gravity. Update
 * and FixedUpdate share moveDirection, isRunning, isGrounded and gravityDirection, so physics
 * always uses the latest frame's input and ground state. SetControlMode_Ship and
 * SetControlMode_PlayerInsideShip switch between being carried kinematically by the ship and
 * walking on its deck.
 */
using UnityEngine;

public class BRIDAVAN_FirstPersonControllerRigidbody : MonoBehaviour
{
    [SerializeField] public Transform playerCamera;
    [SerializeField] private LayerMask groundMask;
    [SerializeField] private Transform groundCheck;

    [Header("Movement Settings")]
    [SerializeField] private float walkSpeed = 5f;
    [SerializeField] private float runSpeed = 10f;
    [SerializeField] private float jumpForce = 5f;
    [SerializeField] private float airControl = 0.5f;
    [SerializeField] private float groundDrag = 6f;
    [SerializeField] private float airDrag = 0.5f;

    [Header("Look Settings")]
    [SerializeField] private float mouseSensitivity = 2f;
    [SerializeField] private float lookXLimit = 80f;


    [Header("Ground Detection")]
    [SerializeField] private float groundDistance = 0.4f;


    [Header("Gravity Settings")]
    [SerializeField] private float gravityStrength = 20f;
    /// <summary>
    /// Replaced on every Update through SetGravityDirection, so the Inspector value only matters
    /// until the first Update; it is kept at unit length.
    /// </summary>
    [SerializeField] private Vector3 gravityDirection = Vector3.down;
    [SerializeField] private float orientationSpeed = 10f;
    /// <summary>
    /// Caps only the speed along gravity: once the falling component reaches 40, ApplyGravity stops
    /// adding acceleration.
    /// </summary>
    [SerializeField] private float terminalVelocity = 40f;

    private Rigidbody rb;
    private Vector3 moveDirection;
    private float rotationX = 0f;
    /// <summary>
    /// Written by CheckGround in Update and read by HandleInput, ApplyGravity and HandleMovement.
    /// </summary>
    public bool isGrounded;
    private bool isRunning;

    /// <summary>
    /// Also used by the space controller's landing coroutine as the camera height it lowers the
    /// camera to.
    /// </summary>
    public float cameraHeight = 1.4f;
    public CapsuleCollider capsuleCollider;
    public float distanceFromPlayerToShip;

    void Start()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        capsuleCollider = GetComponent<CapsuleCollider>();
        rb = GetComponent<Rigidbody>();
        // Built-in gravity is off because ApplyGravity pulls along an arbitrary direction;
        // rotation is frozen so collisions can't tumble the body, leaving orientation to
        // HandleLook and AlignWithGravity.
        rb.useGravity = false;
        rb.freezeRotation = true;
        // A very small mass keeps collisions with the ship from being damped by weight; Jump is a
        // velocity change, so jumpForce 5 gives a 5 unit/s kick whatever the mass.
        rb.mass = 0.1f;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // Without an assigned probe, one is made 0.9 units below the pivot to serve as the
        // ground-sphere centre.
        if (groundCheck == null)
        {
            GameObject checkObj = new GameObject("GroundCheck");
            checkObj.transform.parent = transform;
            checkObj.transform.localPosition = new Vector3(0, -0.9f, 0);
            groundCheck = checkObj.transform;
        }

        if (playerCamera == null && Camera.main != null)
        {
            playerCamera = Camera.main.transform;
            playerCamera.parent = transform;
            playerCamera.localPosition = new Vector3(0, 0.7f, 0);
        }
    }

    void Update()
    {
        distanceFromPlayerToShip = Vector3.Distance(transform.position, S_GeneralControl.instance.s_ShipController.centerOfTheShip.position);

        // Once the player is more than 15 units from the ship's centre, the general controller is
        // told on every frame this stays true.
        if (distanceFromPlayerToShip > 15)
        {
            S_GeneralControl.instance.PlayerIsOutsideTheShipSomehow();
        }

        // Gravity follows the ship model's down, so tilting the ship tilts the walking frame with
        // it.
        SetGravityDirection(-S_GeneralControl.instance.s_ShipController.playerShipModel.transform.up);

        if (S_GeneralControl.instance.player.isAlive)
        {
            HandleInput();
            HandleLook();
        }
        else
        {
            // Clearing the input makes HandleMovement brake grounded sliding to zero rather than
            // keep the last direction.
            moveDirection = Vector3.zero;
        }
        
        // Runs even when dead, so drag and the landing clamp still update.
        CheckGround();
    }

    public void SetControlMode_Ship()
    {
        // A disabled MonoBehaviour receives neither Update nor FixedUpdate, and a kinematic body
        // is carried by its new parent, the ship.
        this.enabled = false;
        this.transform.parent = S_GeneralControl.instance.s_ShipController.playerShip.transform;
        rb.isKinematic = true;
        DisableCamera();
    }

    public void SetControlMode_PlayerInsideShip()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        if (capsuleCollider == null)
        {
            capsuleCollider = GetComponent<CapsuleCollider>();
        }

        rb.isKinematic = false;
        rb.freezeRotation = true;
        this.enabled = true;
        rb.mass = 0.1f;
        // The capsule spans local y 0 to 1.4, so the pivot sits at the feet and the camera at the
        // top of the capsule.
        playerCamera.localPosition = Vector3.up * cameraHeight;
        capsuleCollider.height = 1.4f;
        capsuleCollider.center = Vector3.up * 0.7f;
        this.transform.parent = S_GeneralControl.instance.s_ShipController.playerShip.transform;

        // The plane passes through the ship's origin along its up. A ray cast downward from a
        // player 2 units above it hits at distance 2, and the pivot drops onto the deck. If the
        // player is below the plane, the ray points away, Raycast returns false and the position
        // is kept.
        Plane groundPlane = new Plane(S_GeneralControl.instance.s_ShipController.playerShip.transform.up, S_GeneralControl.instance.s_ShipController.playerShip.transform.position);

        Ray ray = new Ray(this.transform.position, -S_GeneralControl.instance.s_ShipController.playerShip.transform.up);
        float distance;
        if (groundPlane.Raycast(ray, out distance))
        {
            this.transform.position = ray.GetPoint(distance);
        }

        EnableCamera();
    }

    public void EnableCamera()
    {
        playerCamera.gameObject.SetActive(true);
    }

    public void DisableCamera()
    {
        playerCamera.gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        ApplyGravity();
        HandleMovement();
        AlignWithGravity();
    }

    void HandleInput()
    {
        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        // Built from the body's own axes, so "forward" follows yaw; the diagonal length of about
        // 1.41 is normalised later in HandleMovement.
        moveDirection = transform.right * x + transform.forward * z;

        isRunning = Input.GetKey(KeyCode.LeftShift);

        // Uses isGrounded from the previous CheckGround, so a jump needs contact on the last
        // frame.
        if (Input.GetKeyDown(KeyCode.Space) && isGrounded)
        {
            Jump();
        }
    }

    void HandleLook()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity;

        // Subtracting makes mouse-up pitch the camera up; the clamp keeps pitch within ±80
        // degrees, so the view cannot flip over.
        rotationX -= mouseY;
        rotationX = Mathf.Clamp(rotationX, -lookXLimit, lookXLimit);
        playerCamera.localRotation = Quaternion.Euler(rotationX, 0, 0);

        // Yaw turns the whole body around its own up in world space, which keeps turning level
        // relative to the ship's deck.
        transform.Rotate(transform.up, mouseX, Space.World);
    }

    void CheckGround()
    {
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);
        rb.linearDamping = isGrounded ? groundDrag : airDrag;

        // While grounded, any velocity into the floor is removed. For example, velocity (2,-3,0)
        // with gravity down becomes (2,0,0), so the body doesn't keep driving into the deck.
        if (isGrounded && Vector3.Dot(rb.linearVelocity, gravityDirection.normalized) > 0)
        {
            Vector3 tangentialVelocity = rb.linearVelocity - Vector3.Project(rb.linearVelocity, gravityDirection);
            rb.linearVelocity = tangentialVelocity;
        }
    }

    void ApplyGravity()
    {
        // Gravity is skipped only when grounded and already moving into the floor; a grounded body
        // at rest still gets it, which keeps it pressed down.
        if (isGrounded && Vector3.Dot(rb.linearVelocity, gravityDirection) > 0)
        {
            return;
        }

        if (Vector3.Dot(rb.linearVelocity, gravityDirection.normalized) < terminalVelocity)
        {
            // Acceleration mode ignores the 0.1 mass, so the pull is 20 units/s² whatever the body
            // weighs.
            rb.AddForce(gravityDirection.normalized * gravityStrength, ForceMode.Acceleration);
        }
    }

    void HandleMovement()
    {
        float currentSpeed = isRunning ? runSpeed : walkSpeed;
        // Normalising makes diagonal input as fast as straight input; zero input stays zero.
        Vector3 targetVelocity = moveDirection.normalized * currentSpeed;

        if (isGrounded)
        {
            Vector3 currentTangentialVelocity = Vector3.ProjectOnPlane(rb.linearVelocity, -gravityDirection.normalized);
            // The whole gap along the floor is closed in one step, with the gravity component
            // untouched. For example, tangential (3,0,0) with target (5,0,0) gives a change of
            // (2,0,0).
            Vector3 velocityChange = targetVelocity - currentTangentialVelocity;
            rb.AddForce(velocityChange, ForceMode.VelocityChange);
        }
        else
        {
            // In the air, input only adds acceleration: walking gives 5 × 0.5 = 2.5 units/s², with
            // nothing but airDrag limiting it.
            rb.AddForce(targetVelocity * airControl, ForceMode.Acceleration);
        }
    }

    void AlignWithGravity()
    {
        Vector3 targetUp = -gravityDirection.normalized;
        if (targetUp != Vector3.zero)
        {
            // FromToRotation takes the shortest arc between the two ups, so heading is kept. At a
            // 0.02 s step the factor is 0.2, so each step covers 20% of the remaining angle.
            Quaternion targetRotation = Quaternion.FromToRotation(transform.up, targetUp) * transform.rotation;
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.fixedDeltaTime * orientationSpeed);
        }
    }

    void Jump()
    {
        Vector3 jumpDirection = -gravityDirection.normalized;
        // VelocityChange ignores mass: the body gains exactly jumpForce units/s against gravity.
        rb.AddForce(jumpDirection * jumpForce, ForceMode.VelocityChange);
    }

    public void SetGravityDirection(Vector3 newDirection)
    {
        // A zero vector is ignored, so the previous direction stays in force.
        if (newDirection != Vector3.zero)
        {
            gravityDirection = newDirection.normalized;
        }
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying) return;

        Gizmos.color = isGrounded ? Color.green : Color.red;
        if (groundCheck != null)
        {
            Gizmos.DrawWireSphere(groundCheck.position, groundDistance);
        }

        Gizmos.color = Color.blue;
        if (rb != null)
        {
            Gizmos.color = Color.yellow;
        }
    }
}
