/*
 * Each frame this sphere-casts from the camera along its forward direction, hides every prompt,
 * then shows the one that fits what was hit and acts on input. Hits within interactionDistance are
 * checked in a fixed order: IInteractable, space debris, mineable resource, resource deposit, and
 * the first match wins. If nothing is hit that close, a second cast out to mineInteractionDistance
 * looks only for mineables and deposits. Mining progress is kept in fields across frames and is
 * reset whenever the frame's target is not being mined.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class S_PlayerInteractor : MonoBehaviour
{
    public Camera myCamera;
    public Vector3 screenCenter = new Vector3(0.5f, 0.5f, 0f);
    public float interactionDistance = 1.5f;
    public float mineInteractionDistance = 2f;
    /// <summary>
    /// Update rewrites origin and direction before every cast.
    /// </summary>
    public Ray cameraRay;
    public RaycastHit hit;

    public GameObject indicator_CanInteract;
    public GameObject indicator_CantInteract;
    public GameObject indicator_CanCollect;
    public GameObject indicator_PressLeftMouseToMine;
    public GameObject indicator_NeedDrill;
    public GameObject indicator_PressFToGiveResourceOil;
    public GameObject indicator_PressFToGiveResourceEnergy;
    public GameObject indicator_DontHaveOil;
    public GameObject indicator_DontHaveEnergy;

    public LayerMask interactionLayers;
    public S_UI_Bar mininingBar;
    /// <summary>
    /// Seconds the attack button has been held while mining; it carries over frames and is zeroed
    /// whenever mining stops.
    /// </summary>
    float currentMiningTime;
    /// <summary>
    /// Seconds needed for the type of resource being mined.
    /// </summary>
    float pointedResourceMiningTime;
    /// <summary>
    /// currentMiningTime divided by pointedResourceMiningTime; a value of 1 or more completes one
    /// mine.
    /// </summary>
    float minePercentage;

    void Awake()
    {
        indicator_CantInteract.SetActive(false);
        // The camera must be on the same object as this component, because every cast starts from
        // its transform.
        myCamera = GetComponent<Camera>();
    }

    void Update()
    {
        //Ray from camera center
        cameraRay.origin = myCamera.transform.position;
        cameraRay.direction = myCamera.transform.forward;

        //Default off for every indicator
        indicator_CanInteract.SetActive(false);
        indicator_CantInteract.SetActive(false);
        indicator_CanCollect.SetActive(false);
        indicator_NeedDrill.SetActive(false);
        indicator_PressLeftMouseToMine.SetActive(false);
        mininingBar.gameObject.SetActive(false);
        indicator_PressFToGiveResourceOil.SetActive(false);
        indicator_DontHaveOil.SetActive(false);
        indicator_PressFToGiveResourceEnergy.SetActive(false);
        indicator_DontHaveEnergy.SetActive(false);

        // The 0.1 radius lets slightly off-centre aim still hit. Only objects on interactionLayers
        // are considered.
        if (Physics.SphereCast(cameraRay, 0.1f, out hit, interactionDistance, interactionLayers))
        {
            Debug.DrawLine(cameraRay.origin, hit.point);

            // GetComponent looks only on the collider's own object, not on its parents or
            // children.
            IInteractable interactable = hit.collider.transform.GetComponent<IInteractable>();
            if (interactable != null)
            {
                currentMiningTime = 0f;
                InteractableDetected(interactable);
                return;
            }

            M_SpaceDebris spaceDebri = hit.collider.transform.GetComponent<M_SpaceDebris>();
            if (spaceDebri != null)
            {
                currentMiningTime = 0f;
                indicator_CanCollect.SetActive(true);

                // The debris is destroyed and counted once, on the frame F goes down.
                if (FPressed())
                {
                    Destroy(spaceDebri.gameObject);
                    S_GeneralControl.instance.player.ObjectCollected(S_Player.CollectedObjectType.SpaceDebris);
                }
                return;
            }

            M_MineableResource mineable = hit.collider.transform.GetComponent<M_MineableResource>();
            if (mineable != null)
            {
                // Returns without resetting, so the held mining time carries over to the next
                // frame.
                MiningRoutine(mineable);
                return;
            }

            S_Interactables_ResourceDeposit resourceDeposit = hit.collider.transform.GetComponent<S_Interactables_ResourceDeposit>();
            if (resourceDeposit != null)
            {
                ResourceDepositLogic(resourceDeposit);
            }

            // Reached for deposits and for hits that have none of these components: any mining
            // progress is dropped.
            minePercentage = 0f;
            currentMiningTime = 0f;
        }
        else
        {
            // Nothing was hit within interactionDistance. With the default distances, this cast
            // only adds hits between 1.5 and 2 units, and only mineables and deposits react to
            // them.
            if (Physics.SphereCast(cameraRay, 0.1f, out hit, mineInteractionDistance, interactionLayers))
            {
                M_MineableResource mineable = hit.collider.transform.GetComponent<M_MineableResource>();
                if (mineable != null)
                {
                    MiningRoutine(mineable);
                    return;
                }

                minePercentage = 0f;
                currentMiningTime = 0f;

                S_Interactables_ResourceDeposit resourceDeposit = hit.collider.transform.GetComponent<S_Interactables_ResourceDeposit>();
                if (resourceDeposit != null)
                {
                    ResourceDepositLogic(resourceDeposit);
                }
            }
            else
            {
                minePercentage = 0f;
                currentMiningTime = 0f;
            }
        }
    }

    /// <summary>
    /// The give prompt shows only if the player holds at least one unit of that type; otherwise the
    /// matching "don't have" prompt shows.
    /// </summary>
    void ResourceDepositLogic(S_Interactables_ResourceDeposit deposit)
    {
        switch (deposit.myType)
        {
            case S_Interactables_ResourceDeposit.ResourceType.Oil:
                if (S_GeneralControl.instance.player.oilUnits > 0)
                {
                    indicator_PressFToGiveResourceOil.SetActive(true);

                    if (FPressed())
                    {
                        // AddOil takes the unit from the player itself, so there is no decrement
                        // here.
                        S_PlayerShip.instance.oilStation.AddOil();
                    }
                }
                else
                {
                    indicator_DontHaveOil.SetActive(true);
                }
                break;

            case S_Interactables_ResourceDeposit.ResourceType.Energy:
                if (S_GeneralControl.instance.player.energyUnits > 0)
                {
                    indicator_PressFToGiveResourceEnergy.SetActive(true);

                    // At full health, pressing F does nothing, though the prompt stays shown.
                    if(FPressed() && S_PlayerShip.instance.electricGenerator.systemHealth < 100)
                    {
                        S_GeneralControl.instance.player.energyUnits--;
                        // Each unit adds 10 health, capped at 100. From 95, one unit gives 105,
                        // which is clamped to 100.
                        S_PlayerShip.instance.electricGenerator.systemHealth += 10f;

                        if (S_PlayerShip.instance.electricGenerator.systemHealth > 100)
                        {
                            S_PlayerShip.instance.electricGenerator.systemHealth = 100f;
                        }
                    }
                }
                else
                {
                    indicator_DontHaveEnergy.SetActive(true);
                }

                break;
        }
    }
    /// <summary>
    /// Mining needs tool index 1 selected and the left button held. The progress bar shows only
    /// while the button is held.
    /// </summary>
    void MiningRoutine(M_MineableResource resource)
    {
        if (S_GeneralControl.instance.player.weaponSystem.currentWeaponToolIndex == 1)
        {
            if (AttackIsPressed())
            {
                // Progress counts held time: oil and energy need 5 seconds and Voidolite 10, so
                // after 2.5 seconds on oil minePercentage is 0.5.
                currentMiningTime += Time.deltaTime;

                switch (resource.myType)
                {
                    case M_MineableResource.MineableType.Oil:
                        pointedResourceMiningTime = 5f;
                        break;

                    case M_MineableResource.MineableType.Energy:
                        pointedResourceMiningTime = 5f;
                        break;

                    case M_MineableResource.MineableType.Voidolite:
                        pointedResourceMiningTime = 10f;
                        break;
                }

                minePercentage = currentMiningTime / pointedResourceMiningTime;

                // On completion the counters reset before Mine, so holding on starts a fresh cycle
                // and the bar shows 0 on that frame.
                if (minePercentage >= 1f)
                {
                    currentMiningTime = 0f;
                    minePercentage = 0f;
                    resource.Mine();
                }

                mininingBar.gameObject.SetActive(true);
                mininingBar.SetValue(minePercentage);
            }
            else
            {
                // Releasing the button drops the held time. minePercentage keeps its last value,
                // but the bar stays hidden.
                currentMiningTime = 0f;
                indicator_PressLeftMouseToMine.SetActive(true);
            }
        }
        else
        {
            minePercentage = 0f;
            currentMiningTime = 0f;
            indicator_NeedDrill.SetActive(true);
        }
    }
    bool AttackIsPressed()
    {
        return Mouse.current.leftButton.isPressed;
    }
    /// <summary>
    /// True only on the frame F goes down, so holding F acts once.
    /// </summary>
    bool FPressed()
    {
        return Keyboard.current.fKey.wasPressedThisFrame;
    }
    void InteractableDetected(IInteractable interactable)
    {
        if (interactable.CanInteract())
        {
            indicator_CanInteract.SetActive(true);
        }
        else
        {
            indicator_CantInteract.SetActive(true);
        }

        interactable.OnHover();

        // OnPress is called whether or not CanInteract is true; the interactable decides what a
        // press does.
        if (Keyboard.current.fKey.wasPressedThisFrame)
        {
            interactable.OnPress();
        }
    }
}
