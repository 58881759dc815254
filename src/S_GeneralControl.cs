/*
 * Works as a scene-wide singleton that tracks the control mode and the player's zone, and switches
 * among first-person inside, first-person outside and ship control. Each public ChangeController_
 * method sets currentControlMode at once and then starts a coroutine that swaps the controllers.
 * The ship transitions fade a full-screen canvas group to black and back around the swap. Awake
 * registers the instance and finds the controller references, so other components can read
 * instance from Start onward. Update also restarts the scene on R and moves the audio listener to
 * the first-person camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_GeneralControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if more than one exists, the instance that woke last is used.
    /// </summary>
    public static S_GeneralControl instance;

    public Transform gravitySource;

    public enum CurrentControlMode
    {
        FirstPerson_InsideShip, FirstPerson_OutsideShip, Ship
    }

    public enum PlayerCurrentZone
    {
        InsideShip,InVoidChamberOrOutside
    }

    public CurrentControlMode currentControlMode;
    public PlayerCurrentZone currentPlayerZone;

    public CanvasGroup blackoutCanvasGroup;

    public Camera shipCamera;
    public GameObject indicator_CanChangeToShip;
    public GameObject indicator_CanChangeToPlayer;

    public S_Player player;
    public BRIDAVAN_FirstPersonControllerRigidbody s_firstPersonController;
    public BRIDAVAN_FirstPersonControllerRigidbodyInSpace s_FirstPersonControllerInSpace;
    public S_EnvironmentGenerator s_AsteroidsGenerator;
    public S_ShipController s_ShipController;
    public S_SFX sfx;
    public S_PlayerShip_Modules_VoidChamber voidChamber;

    public Transform audioListenerTransform;

    private void Awake()
    {
        instance = this;
        indicator_CanChangeToPlayer.SetActive(false);
        // Replaces any controllers and generator set in the inspector with the first matching
        // object found, including inactive ones.
        FindReferences();
    }

    private void Start()
    {
        // Starts fully black so the scene fades in over about 0.5 seconds.
        blackoutCanvasGroup.alpha = 1;
        StartCoroutine(FadeOutBlackOut());
    }

    void FindReferences()
    {
        s_ShipController = FindAnyObjectByType<S_ShipController>(FindObjectsInactive.Include);
        s_firstPersonController = FindAnyObjectByType<BRIDAVAN_FirstPersonControllerRigidbody>(FindObjectsInactive.Include);
        s_FirstPersonControllerInSpace = FindAnyObjectByType<BRIDAVAN_FirstPersonControllerRigidbodyInSpace>(FindObjectsInactive.Include);
        s_AsteroidsGenerator = FindAnyObjectByType<S_EnvironmentGenerator>(FindObjectsInactive.Include);
    }

    /// <summary>
    /// Raises alpha by 2 per second of scaled time, so a full fade takes about 0.5 seconds, and it
    /// does not advance while time scale is zero.
    /// </summary>
    IEnumerator FadeInBlackOut()
    {
        while(blackoutCanvasGroup.alpha < 1)
        {
            blackoutCanvasGroup.alpha += 2 * Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator FadeOutBlackOut()
    {
        while (blackoutCanvasGroup.alpha > 0)
        {
            blackoutCanvasGroup.alpha -= 2 * Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Cockpit and InsideShip both count as inside; a collider type not listed leaves the zone
    /// unchanged.
    /// </summary>
    public void ColliderPlayerDetector(S_PlayerShip_ColliderDetector.ColliderType c)
    {
        switch(c)
        {
            case S_PlayerShip_ColliderDetector.ColliderType.InsideShip:
                currentPlayerZone = PlayerCurrentZone.InsideShip;
                break;
            case S_PlayerShip_ColliderDetector.ColliderType.Cockpit:
                currentPlayerZone = PlayerCurrentZone.InsideShip;
                break;
            case S_PlayerShip_ColliderDetector.ColliderType.VoidChamber:
                currentPlayerZone = PlayerCurrentZone.InVoidChamberOrOutside;
                break;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            RestartApp();
        }

        // Copies only the position, every frame, so the listener's rotation does not follow the
        // camera.
        audioListenerTransform.position = s_firstPersonController.playerCamera.transform.position;
    }

    /// <summary>
    /// Forcing the chamber to OpenToTheOutside closes the inner door and opens the outer one before
    /// the outside controller takes over.
    /// </summary>
    public void PlayerIsOutsideTheShipSomehow()
    {
        voidChamber.SetChamberState(S_PlayerShip_Modules_VoidChamber.ChamberState.OpenToTheOutside);
        ChangeController_PlayerInsideToPlayerOutside();
    }

    public void ChangeController_PlayerToShip()
    {
        // The mode changes before the fade, so S_ShipController starts reading input and applying
        // forces while the screen is still fading to black.
        currentControlMode = CurrentControlMode.Ship;
        StartCoroutine(Coroutine_ChangeFromFirstPersonInsideToShipController());
    }
    public void ChangeController_ShipToPlayer()
    {
        currentControlMode = CurrentControlMode.FirstPerson_InsideShip;
        // The ship camera returns to the inside view and the ship stops at once, and ship input
        // ends because the mode has already changed.
        s_ShipController.PlayerLeavesCaptainsSeat();
        StartCoroutine(Coroutine_ChangeFromShipToFirstPersonInsideController());
    }
    public void ChangeController_PlayerInsideToPlayerOutside()
    {
        currentControlMode = CurrentControlMode.FirstPerson_OutsideShip;
        StartCoroutine(Coroutine_ChangeFromFirstPersonInsideToFirstPersonOutside());
    }
    public void ChangeController_PlayerOutsideToPlayerInside()
    {
        currentControlMode = CurrentControlMode.FirstPerson_InsideShip;
        StartCoroutine(Coroutine_ChangeFromFirstPersonOutsideToFirstPersonInside());
    }

    IEnumerator Coroutine_ChangeFromFirstPersonInsideToShipController()
    {
        // Waits for the fade to finish so the controller and camera swap happens while the screen
        // is black.
        yield return StartCoroutine(FadeInBlackOut());

        s_firstPersonController.SetControlMode_Ship();
        shipCamera.enabled = true;

        yield return StartCoroutine(FadeOutBlackOut());
    }

    IEnumerator Coroutine_ChangeFromShipToFirstPersonInsideController()
    {
        yield return StartCoroutine(FadeInBlackOut());

        s_firstPersonController.SetControlMode_PlayerInsideShip();
        shipCamera.enabled = false;

        yield return StartCoroutine(FadeOutBlackOut());
    }
    IEnumerator Coroutine_ChangeFromFirstPersonInsideToFirstPersonOutside()
    {
        yield return null;
        s_firstPersonController.enabled = false;
        s_FirstPersonControllerInSpace.enabled = true;

        // Moves the first-person object to its camera's position so the in-space controller starts
        // from where the view was.
        s_firstPersonController.transform.position = s_firstPersonController.playerCamera.position;

        s_FirstPersonControllerInSpace.InitializeController();
    }
    IEnumerator Coroutine_ChangeFromFirstPersonOutsideToFirstPersonInside()
    {
        yield return null;
        s_FirstPersonControllerInSpace.TransitionToControllersInsideShip();

        // Polls once per frame until the in-space controller reports that its transition is ready,
        // and only then turns the inside controller back on.
        while(!s_FirstPersonControllerInSpace.transitionToInsideReady)
        {
            yield return null;
        }

        s_firstPersonController.enabled = true;
        s_firstPersonController.SetControlMode_PlayerInsideShip();
        s_FirstPersonControllerInSpace.enabled = false;
    }

    public void ChangeController_FirstPersonInsideShip()
    {
        currentControlMode = CurrentControlMode.FirstPerson_InsideShip;
        // Runs the same transition as ChangeController_ShipToPlayer but does not reset the ship
        // camera or the ship's velocities.
        StartCoroutine(Coroutine_ChangeFromShipToFirstPersonInsideController());

    }

    public void ChangeController_FirstPersonOutsideShip()
    {
        // Only records the mode; no controller swap is started.
        currentControlMode = CurrentControlMode.FirstPerson_OutsideShip;
    }


    void RestartApp()
    {
        // Reloads build index 0, which throws away all runtime state in the scene.
        SceneManager.LoadScene(0);
    }

}
