/*
 * Handles the player's three tools, indexed 0 to 2: bat, drill and welder. Update waits out
 * attackCooldown, does nothing in Ship control mode, then reads tool selection and runs the
 * current tool. NotifyToolChanged shows the matching object in animatorObjects, plays a sound and
 * raises the static OnToolHasChanged event. The bat starts a coroutine that spends stamina, starts
 * a 0.5 s cooldown and animates the swing, then 0.1 s later sweeps a capsule from the camera and
 * damages each M_Voidmite it finds. The drill and welder raise their "Using" flags only while the
 * button is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class S_Player_WeaponSystem : MonoBehaviour
{
    public Animator weaponAnimator;
    public GameObject[] animatorObjects;
    public float staminaConsumedPerAttack = 10;
    /// <summary>
    /// Counts down in unscaled time, so it keeps running when Time.timeScale is 0.
    /// </summary>
    public float attackCooldown;
    public float damagePerWeapon = 35;
    public float attackDistance = 1.5f;
    public float attackRadius = 0.25f;
    public LayerMask affectAttackLayermask;

    public AudioSource myAudioSource;
    public AudioClip attackSound;
    public AudioClip clip_ChangeTool;

    /// <summary>
    /// Must stay within 0 to 2 and index animatorObjects and the UI's icon array.
    /// </summary>
    public int currentWeaponToolIndex;

    public Transform drillRotationalPart;
    /// <summary>
    /// Degrees per second about the drill part's local up; the negative sign sets the spin
    /// direction.
    /// </summary>
    public float drillSpeed = -1000;
    public Animator drillAnimator;
    public Animator weldingMachineAnimator;

    public delegate void ToolHasChanged(int toolIndex);
    public static event ToolHasChanged OnToolHasChanged;

    private void Start()
    {
        drillAnimator.SetBool("Using", false);
        weldingMachineAnimator.SetBool("Using", false);

        foreach (var item in animatorObjects)
        {
            item.SetActive(false);
        }

        animatorObjects[currentWeaponToolIndex].SetActive(true);
    }

    private void Update()
    {
        // The early return skips everything else, so tool switching and the "Using" reset also
        // wait out the 0.5 s after a swing.
        if(attackCooldown > 0)
        {
            attackCooldown -= Time.unscaledDeltaTime;
            return;
        }

        if(S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.Ship)
        {
            return;
        }


        CheckChangeWeaponInput();

        // Both flags are cleared every frame before the tool runs, so they are true only on frames
        // when the button is held.
        drillAnimator.SetBool("Using", false);
        weldingMachineAnimator.SetBool("Using", false);

        switch (currentWeaponToolIndex)
        {
            case 0:
                BaseballBatLogic();
                break;
            case 1:
                DrillLogic();
                break;
            case 2:
                WeldingLogic();
                break;
            default:
                break;
        }
    }

    private void BaseballBatLogic()
    {
        if (Mouse.current.leftButton.wasPressedThisFrame)
        {
            if (S_GeneralControl.instance.player.HasStamina(staminaConsumedPerAttack))
            {
                StartCoroutine(Coroutine_Attack());
            }
        }
    }

    private void DrillLogic()
    {
        if (Mouse.current.leftButton.isPressed)
        {
            if (S_GeneralControl.instance.player.HasStamina(staminaConsumedPerAttack))
            {
                UsingDrill();
            }
        }
    }

    void UsingDrill()
    {
        drillRotationalPart.Rotate(Vector3.up, drillSpeed * Time.deltaTime);
        drillAnimator.SetBool("Using", true);
    }

    private void WeldingLogic()
    {

        if (Mouse.current.leftButton.isPressed)
        {
            UsingWelding();
        }
    }

    void UsingWelding()
    {
        weldingMachineAnimator.SetBool("Using", true);
    }

    void CheckChangeWeaponInput()
    {
        if (Mouse.current.scroll.up.ReadValue() > 0)
        {
            NextTool();
        }

        if (Mouse.current.scroll.down.ReadValue() > 0)
        {
            PreviousTool();
        }

        // Pressing the key of the tool already in use still plays the change sound and raises the
        // event.
        if (Keyboard.current.digit1Key.wasPressedThisFrame)
        {
            currentWeaponToolIndex = 0;
            NotifyToolChanged();
        }

        if (Keyboard.current.digit2Key.wasPressedThisFrame)
        {
            currentWeaponToolIndex = 1;
            NotifyToolChanged();
        }

        if (Keyboard.current.digit3Key.wasPressedThisFrame)
        {
            currentWeaponToolIndex = 2;
            NotifyToolChanged();
        }
    }

    void NotifyToolChanged()
    {
        foreach (var item in animatorObjects)
        {
            item.SetActive(false);
        }

        animatorObjects[currentWeaponToolIndex].SetActive(true);
        myAudioSource.PlayOneShot(clip_ChangeTool);

        // The event is null when nothing is subscribed, so it is raised only when there are
        // listeners.
        if(OnToolHasChanged != null)
        {
            OnToolHasChanged(currentWeaponToolIndex);
        }
    }

    void NextTool()
    {
        currentWeaponToolIndex++;

        // Wraps around: 2 + 1 = 3 becomes 0, and PreviousTool turns -1 into 2.
        if(currentWeaponToolIndex >= 3)
        {
            currentWeaponToolIndex = 0;
        }

        NotifyToolChanged();
    }

    void PreviousTool()
    {
        currentWeaponToolIndex--;

        if (currentWeaponToolIndex < 0)
        {
            currentWeaponToolIndex = 2;
        }

        NotifyToolChanged();
    }

    IEnumerator Coroutine_Attack()
    {
        Attack();

        // Hits are checked 0.1 s after the swing starts, using the camera's pose at that moment.
        yield return new WaitForSeconds(0.1f);
        DetermineHits();
    }

    void Attack()
    {
        attackCooldown = 0.5f;
        S_GeneralControl.instance.player.ConsumeStamina(staminaConsumedPerAttack);
        weaponAnimator.Play("WeaponAttack");
        myAudioSource.PlayOneShot(attackSound);
    }

    void DetermineHits()
    {
        Vector3 start = S_GeneralControl.instance.s_firstPersonController.playerCamera.position;
        Vector3 rayDirection = S_GeneralControl.instance.s_firstPersonController.playerCamera.forward;
        // The capsule runs 1.5 units forward from the camera with radius 0.25, and only colliders
        // in affectAttackLayermask are returned.
        Collider[] objectsToHit = Physics.OverlapCapsule(start, start + attackDistance * rayDirection, attackRadius, affectAttackLayermask);

        foreach (var item in objectsToHit)
        {
            if (item.TryGetComponent(out M_Voidmite voidmiteComponent))
            {
                // The camera's forward is passed along with the 35 damage, so the damage comes
                // with the swing direction.
                voidmiteComponent.TakeDamage(damagePerWeapon, rayDirection);
                S_GeneralControl.instance.sfx.PlayerHitsVoidmiteInPosition(voidmiteComponent.transform.position);
            }
        }
    }
}
