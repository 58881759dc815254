using System.Collections;
using System.Linq;
using UnityEngine;

public class M_Voidmite : MonoBehaviour
{
    private float pInRangeCounter = -1;

    [Header("References")]
    [SerializeField] Transform skullModel;          // Visual model that will rotate (optional)
    [SerializeField] LayerMask groundLayer;    // Layer of the ground to avoid
    [SerializeField] Rigidbody rB;              // Rigidbody, to find the player

    [Header("Movement Settings")]
    [SerializeField] private float wanderSpeed = 2f;       // Speed when wandering or cooling down
    [SerializeField] private float chaseSpeed = 5f;        // Speed when chasing
    [SerializeField] private float attackSpeed = 10f;      // Speed during attack movement
    [SerializeField] private float wanderRadius = 10f;     // Maximum wander distance from start
    [SerializeField] private float detectionRange = 8f;    // Distance to detect player
    [SerializeField] private float attackDistance = 3f;    // Distance to initiate attack
    [SerializeField] private float attackChargeTime = 1f;  // Time to charge before attacking
    [SerializeField] private float attackCooldown = 3f;    // Time between attacks

    [Header("Rotation Settings")]
    [SerializeField] private float rotationSpeed = 5f;     // Speed of rotation to face target
    [SerializeField] private float idleRotationSpeed = 30f; // Speed of idle rotation
    [SerializeField] private float bobSpeed = 1.5f;        // Speed of bobbing up and down
    [SerializeField] private float bobAmount = 0.2f;       // Amount of bobbing

    [SerializeField] bool canAttack = true;
    [Header("Recoil Settings")]
    [SerializeField] private float recoilDuration = 0.5f;  // How long the skull recoils when hit
    [SerializeField] private float recoilSpeed = 8f;       // Speed of recoil movement

    // State management
    [SerializeField] private SkullState currentState = SkullState.Wander;
    private Vector3 wanderTarget;
    private Vector3 startPosition;
    [SerializeField] private Vector3 attackTarget;
    private float timeSinceStateChange;
    private Vector3 recoilDirection;
    public S_UI_Bar healthBar;

    public AudioSource audioSource;
    public AudioClip clip_ReceiveDamage;
    public AudioClip clip_Dead;
    public AudioClip clip_Attack;

    public Transform currentChasingTarget;
    private float timeSinceLastTargetUpdate;
    private void Start()
    {


        rB = GetComponent<Rigidbody>();

        // Target must be chosen before the wander target, since wandering is centred on the
        // target's position.
        FindBestTarget();
        SetNewWanderTarget();

        healthBar.SetValue(1);
    }

    private void FindBestTarget()
    {
        currentChasingTarget = null;
        // The player is chased only when alive and on foot outside the ship; otherwise the nearest
        // living ship target is chosen.
        if (S_GeneralControl.instance.player.isAlive && S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.FirstPerson_OutsideShip)
        {
            Debug.Log("Busco al player");
            currentChasingTarget = S_GeneralControl.instance.s_firstPersonController.transform;
        }
        else //Find the closest target;
        {
            Debug.Log("Busco target fuera de la nave");

            // Sorted by distance so the first living entry is the closest one.
            var targets = S_PlayerShip.instance.enemyTargets.OrderBy(obj => Vector3.Distance(obj.GetPosition(), transform.position)).ToList();
            foreach (var target in targets)
            {
                if (target.IsAlive())
                {
                    currentChasingTarget = target.GetTransform();
                    break;
                }
            }


        }

        if (currentChasingTarget != null)
        {
            // Wandering is centred on the chased target, so the creature drifts around it rather
            // than its spawn point.
            startPosition = currentChasingTarget.position;
            attackTarget = startPosition;
        }
        else
        {
            startPosition = transform.position;
        }
        timeSinceLastTargetUpdate = 0;
    }
    private void Update()
    {

        // Update state timing
        timeSinceStateChange += Time.deltaTime;
        timeSinceLastTargetUpdate += Time.deltaTime;
        // Target choice is refreshed every five seconds, since FindBestTarget resets the timer.
        if (timeSinceLastTargetUpdate > 5)
        {
            FindBestTarget();
        }

        // Handle skull bobbing and model rotation if assigned
        if (skullModel != null)
        {
            float newY = Mathf.Sin(Time.time * bobSpeed) * bobAmount;
            skullModel.localPosition = new Vector3(0, newY, 0);

            if (currentState == SkullState.Wander)
            {
                skullModel.Rotate(0, idleRotationSpeed * Time.deltaTime, 0, Space.Self);
            }
        }

        // Check if should start chasing player
        if (currentChasingTarget && currentState == SkullState.Wander && currentState != SkullState.Dead && Vector3.Distance(transform.position, currentChasingTarget.position) <= detectionRange)
        {
            ChangeState(SkullState.Chase);
        }

        if (currentState != SkullState.Dead)
        {
            // Movement is driven by setting the position directly, so physics stays off except
            // during Attack and after death.
            rB.isKinematic = true;
        }
        // The bar is hidden every frame and shown again only by the active states below.
        healthBar.DisableBar();

        if (S_GeneralControl.instance.player.isAlive)
        {
            // Handle different states
            switch (currentState)
            {
                case SkullState.Wander:
                    HandleWandering();

                    break;
                case SkullState.Chase:
                    healthBar.EnableBar();
                    ChasePlayer();
                    break;
                case SkullState.Charging:
                    healthBar.EnableBar();
                    ChargeAttack();
                    break;
                case SkullState.Attack:
                    healthBar.EnableBar();
                    // Physics is enabled only while ramming so the charge can produce collisions.
                    rB.isKinematic = false;
                    PerformAttack();
                    break;
                case SkullState.Cooldown:
                    healthBar.EnableBar();
                    HandleCooldown();
                    break;
                case SkullState.Recoil:
                    healthBar.EnableBar();
                    HandleRecoil();
                    break;
            }
        }
        else
        {
            // While the player is dead every living creature falls back to wandering.
            if (currentState != SkullState.Wander && currentState != SkullState.Dead)
            {
                ChangeState(SkullState.Wander);
            }
        }

        if (!isAlive)
        {
            healthBar.DisableBar();
        }

    }

    private void OnDrawGizmosSelected()
    {
        // Draw detection range
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, detectionRange);

        // Draw attack range
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackDistance);

        // Draw wander radius
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(startPosition, wanderRadius);

        // Draw attack target
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(attackTarget, 0.25f);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Handle hits from player's weapon or other objects
        Debug.Log("Collide with" + collision.gameObject.name);
        // Only objects tagged Player or WeakPoint take damage, and any such hit ends the attack in
        // Cooldown.
        if (collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("WeakPoint"))
        {
            IEnemyTarget target = collision.transform.GetComponent<IEnemyTarget>();
            if (target != null)
            {
                target.DealDamage(voidmiteDamage);
                if (!target.IsAlive())
                {
                    // Retargets at once when the hit finishes the target off.
                    FindBestTarget();
                }
                audioSource.PlayOneShot(clip_Attack);
            }


            // Return to cooldown state
            ChangeState(SkullState.Cooldown);
        }
    }

    /// <summary>
    /// TakeDamage amount of damage in the given direction
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="hitDirection"></param>
    public void TakeDamage(float amount, Vector3 hitDirection)
    {
        myHealth -= amount;
        // Death happens once health reaches zero.
        if (myHealth <= 0)
        {
            healthBar.DisableBar();
            CreatureDead();
            return;
        }
        else
        {
            audioSource.PlayOneShot(clip_ReceiveDamage);
            // The bar shows health as a fraction of 100, so 40 health shows 0.4.
            healthBar.SetValue(myHealth / 100f);
        }




        recoilDirection = hitDirection.normalized;

        // Enter recoil state
        ChangeState(SkullState.Recoil);
    }

    public float DealDamage(float d)
    {
        // Damage taken this way pushes the creature backwards along its own facing.
        TakeDamage(d, -transform.forward);
        return d;
    }
    private void HandleWandering()
    {
        // Move towards the wander target
        transform.position = Vector3.MoveTowards(transform.position, wanderTarget, wanderSpeed * Time.deltaTime);

        // Check if reached the target and get a new one
        if (Vector3.Distance(transform.position, wanderTarget) < 0.5f)
        {
            SetNewWanderTarget();
        }

        // Rotate to face wander direction
        LookAtTarget(wanderTarget);
    }

    private void ChasePlayer()
    {
        if (currentChasingTarget == null)
        {
            ChangeState(SkullState.Wander);
            return;
        }

        // Check if close enough to attack
        float distance = Vector3.Distance(transform.position, currentChasingTarget.position);
        // A half-unit margin beyond attackDistance lets charging begin slightly before the exact
        // range.
        if (distance <= attackDistance + 0.5f)
        {
            if (canAttack)
            {
                ChangeState(SkullState.Charging);
            }
            else
            {
                // When attacks are disallowed it instead holds attackDistance from the target at
                // half chase speed.
                Vector3 directionAway = (transform.position - currentChasingTarget.position).normalized;
                Vector3 targetPosition = currentChasingTarget.position + (directionAway * attackDistance);
                transform.position = Vector3.MoveTowards(transform.position, targetPosition, chaseSpeed * 0.5f * Time.deltaTime);
            }
        }
        else
        {
            // Move towards the player directly while maintaining attack distance
            transform.position = Vector3.MoveTowards(transform.position, currentChasingTarget.position, chaseSpeed * Time.deltaTime);
        }

        // Always rotate to face the player
        LookAtTarget(currentChasingTarget.position);

        // Check if player has moved out of detection range
        if (distance > detectionRange * 1.5f)
        {
            ChangeState(SkullState.Wander);
        }
    }

    private void ChargeAttack()
    {

        // Continue facing the player
        if (currentChasingTarget != null)
        {
            LookAtTarget(currentChasingTarget.position);
        }

        // Stay in position during charge

        // Move to attack state after charge time
        if (timeSinceStateChange >= attackChargeTime)
        {
            // Set attack target to player's position (where they are now)
            if (currentChasingTarget != null)
            {
                attackTarget = currentChasingTarget.position;
                ChangeState(SkullState.Attack);
            }
            else
            {
                // Player disappeared, go back to wandering
                ChangeState(SkullState.Wander);
            }
        }

    }

    private void PerformAttack()
    {
        // Move quickly towards attack target
        transform.position = Vector3.MoveTowards(transform.position, attackTarget, attackSpeed * Time.deltaTime);

        // Check if reached attack target
        if (Vector3.Distance(transform.position, attackTarget) < 0.1f)
        {
            ChangeState(SkullState.Cooldown);
        }
    }

    private void HandleCooldown()
    {
        // Slowly back away from player during cooldown
        if (currentChasingTarget != null)
        {
            Vector3 directionAway = (transform.position - currentChasingTarget.position).normalized;
            transform.position += directionAway * (wanderSpeed * 0.5f) * Time.deltaTime;

            // Keep facing player
            LookAtTarget(currentChasingTarget.position);
        }

        // After cooldown, return to wandering
        if (timeSinceStateChange >= attackCooldown)
        {
            // Cooldown always re-enables attacking before deciding between Chase and Wander.
            canAttack = true;
            if (currentChasingTarget != null && Vector3.Distance(transform.position, currentChasingTarget.position) <= detectionRange)
            {
                ChangeState(SkullState.Chase);
            }
            else
            {
                ChangeState(SkullState.Wander);
            }
        }
    }

    private void HandleRecoil()
    {
        // Move away from hit
        transform.position += recoilDirection * recoilSpeed * Time.deltaTime;

        // Add some spinning/wobbling during recoil
        if (skullModel != null)
        {
            float wobble = 0.2f;
            skullModel.localRotation = Quaternion.Euler(
                wobble * Mathf.Sin(Time.time * 30f),
                wobble * Mathf.Cos(Time.time * 20f),
                wobble * Mathf.Sin(Time.time * 40f)
            );
        }

        // After recoil duration, return to wandering or chasing
        if (timeSinceStateChange >= recoilDuration)
        {
            // Decide if should continue chasing or wander
            if (currentChasingTarget != null && Vector3.Distance(transform.position, currentChasingTarget.position) <= detectionRange)
            {
                ChangeState(SkullState.Chase);
            }
            else
            {
                ChangeState(SkullState.Wander);
            }
        }
    }

    private void SetNewWanderTarget()
    {
        // Get a random point within wander radius
        Vector2 randomCircle = Random.insideUnitCircle * wanderRadius;
        // The offset is a full 3D sphere, so wander targets vary in height too.
        Vector3 randomOffset = Random.insideUnitSphere * wanderRadius;
        wanderTarget = startPosition + randomOffset;
    }




    private void LookAtTarget(Vector3 target)
    {
        // Calculate direction to look at using only Y rotation (horizontal rotation)
        Vector3 targetFlat = new Vector3(target.x, transform.position.y, target.z);
        Vector3 direction = targetFlat - transform.position;

        // Only rotate if we have a valid direction
        if (direction != Vector3.zero)
        {
            // Create rotation looking at target
            Quaternion lookRotation = Quaternion.LookRotation(direction);

            // Smoothly rotate towards the look rotation
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, rotationSpeed * Time.deltaTime);

            // If we're using a separate skull model, we don't want to rotate it, save for its idle
            // spin while wandering. This prevents the skull from rotating on its own axes
            if (skullModel != null && currentState != SkullState.Wander)
            {
                // Save the local position to restore after rotation
                Vector3 localPos = skullModel.localPosition;

                // Reset local rotation to compensate for parent's rotation
                skullModel.localRotation = Quaternion.identity;

                // Restore local position
                skullModel.localPosition = localPos;
            }
        }
    }

    private void ChangeState(SkullState newState)
    {
        currentState = newState;
        // Resetting the timer here is what makes charge, cooldown and recoil durations count from
        // entry.
        timeSinceStateChange = 0f;
    }
    public float voidmiteDamage = 15f;

    public float myHealth = 100;
    public bool isAlive = true;
    void CreatureDead()
    {
        // Guards against repeated death effects when damage arrives after death.
        if (isAlive)
        {

            audioSource.PlayOneShot(clip_Dead);

            isAlive = false;

            // Physics takes over on death with gravity, a backward push and a random spin before
            // removal a second later.
            rB.useGravity = true;
            rB.isKinematic = false;
            rB.angularDamping = 1f;
            rB.AddForce(-5 * transform.forward, ForceMode.Impulse);
            rB.AddTorque(0.5f * Random.insideUnitSphere, ForceMode.Impulse);

            currentState = SkullState.Dead;
            healthBar.DisableBar();
            StartCoroutine(DeathRoutine());
        }
    }

    private IEnumerator DeathRoutine()
    {
        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }

    public void PlayerInRange()
    {
        enabled = true;
        pInRangeCounter = 0.1f;
    }

    // State enum to track skull's current behavior
    private enum SkullState
    {
        Wander,
        Chase,
        Charging,
        Attack,
        Cooldown,
        Recoil,
        Dead
    }
}
