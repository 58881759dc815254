/*
 * Runs an airlock between the ship and the outside using two levers. The ship lever opens or
 * closes the inner door while the chamber is closed or open to the ship. The chamber lever moves
 * between open-to-ship and open-to-outside. Lever handlers update currentState at once and start
 * timed coroutines that lock the lever, move the doors, play the alarm and decompression sounds,
 * and hand control to the outside or inside first-person controller through S_GeneralControl.
 * SetChamberState forces a state directly, as on respawn, and syncs the levers without raising
 * their events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_PlayerShip_Modules_VoidChamber : MonoBehaviour
{
    public enum ChamberState
    {
        Closed,
        OpenToTheShip,
        Decompressing,
        OpenToTheOutside,
        Compressing
    }

    public ChamberState currentState;

    public S_Interactables_BasicLever leverInsideTheShip;
    public S_Interactables_BasicLever leverInsideTheChamber;

    public S_PlayerShip_Door doorInside;
    public S_PlayerShip_Door doorOutside;

    public AudioClip audioClip_Alarm;
    public AudioClip audioClip_Decompressing;

    public AudioSource myAudioSource;

    /// <summary>
    /// Kept so that a new inside-door sequence can stop one that is still running before it starts.
    /// </summary>
    Coroutine insideDoorCoroutine;

    // Start is called before the first frame update
    void Start()
    {
        // These subscriptions are removed in OnDestroy.
        leverInsideTheShip.OnLeverStateChanged += LeverInsideShipChangedState;
        leverInsideTheChamber.OnLeverStateChanged += LeverInsideChamberChangedState;
    }

    public void PlayerRespawn()
    {
        SetChamberState(ChamberState.Closed);
    }

    private void OnDestroy()
    {
        leverInsideTheShip.OnLeverStateChanged -= LeverInsideShipChangedState;
        leverInsideTheChamber.OnLeverStateChanged -= LeverInsideChamberChangedState;
    }

    public void SetChamberState(ChamberState state)
    {
        currentState = state;
        // Only Closed and OpenToTheOutside take any action; the other states only store the value.
        // Closed forces both doors shut and resets both levers without triggering the handlers.
        switch (currentState)
        {
            case ChamberState.Closed:
                doorInside.ForceDoorState(false);
                doorOutside.ForceDoorState(false);
                leverInsideTheShip.SetLeverStateNoNotify(false);
                leverInsideTheChamber.SetLeverStateNoNotify(false);
                break;
            case ChamberState.OpenToTheOutside:
                doorInside.SetDoorState(false);
                doorOutside.SetDoorState(true);
                leverInsideTheChamber.SetLeverStateNoNotify(false);
                break;
            case ChamberState.OpenToTheShip:
                break;
            case ChamberState.Decompressing:
                break;

        }
    }

    public void LeverInsideShipChangedState(bool s)
    {
        // The lever's value s is not used, so any change toggles between Closed and OpenToTheShip;
        // in any other state the ship lever does nothing.
        if(currentState == ChamberState.Closed)
        {
            //Control Inside Door
            if(insideDoorCoroutine != null)
                StopCoroutine(insideDoorCoroutine);
            insideDoorCoroutine = StartCoroutine(Coroutine_InsideDoorChangeState(true));
            // The state changes right away, 0.4 seconds before the door actually moves.
            currentState = ChamberState.OpenToTheShip;
        }else if(currentState == ChamberState.OpenToTheShip)
        {
            if(insideDoorCoroutine != null)
                StopCoroutine(insideDoorCoroutine);
            insideDoorCoroutine = StartCoroutine(Coroutine_InsideDoorChangeState(false));
            currentState = ChamberState.Closed;
        }
    }

    public void LeverInsideChamberChangedState(bool s)
    {
        // From OpenToTheShip a pull starts decompression, and from OpenToTheOutside it starts
        // recompression; in Closed the chamber lever does nothing.
        if(currentState == ChamberState.OpenToTheShip)
        {
            StartCoroutine(Coroutine_DecompressingAndOpenShipToExterior());
            currentState = ChamberState.OpenToTheOutside;
        }else if(currentState == ChamberState.OpenToTheOutside)
        {
            StartCoroutine(Coroutine_CompressingAndCloseShipToGoInside());
            currentState = ChamberState.OpenToTheShip;

        }
    }

    /// <summary>
    /// Keeps the ship lever locked for 0.9 seconds in total: the door moves after 0.4 seconds and
    /// the lever unlocks 0.5 seconds after that.
    /// </summary>
    IEnumerator Coroutine_InsideDoorChangeState(bool b)
    {
        leverInsideTheShip.LockLever();
        yield return new WaitForSeconds(0.4f);
        doorInside.SetDoorState(b);
        yield return new WaitForSeconds(0.5f);

        leverInsideTheShip.UnlockLever();
    }

    /// <summary>
    /// Timeline from the pull: the inner door closes and the alarm plays at 0 s, the decompression
    /// sound at 2 s, the outside controller takes over at 2.5 s, the outer door opens at 4 s, and
    /// the lever resets and unlocks at 5 s.
    /// </summary>
    IEnumerator Coroutine_DecompressingAndOpenShipToExterior()
    {
        leverInsideTheChamber.LockLever();
        doorInside.SetDoorState(false);
        myAudioSource.PlayOneShot(audioClip_Alarm);

        yield return new WaitForSeconds(2);
        myAudioSource.PlayOneShot(audioClip_Decompressing);

        yield return new WaitForSeconds(0.5f);

        S_GeneralControl.instance.ChangeController_PlayerInsideToPlayerOutside();

        yield return new WaitForSeconds(1.5f);
        doorOutside.SetDoorState(true);
        yield return new WaitForSeconds(1);
        leverInsideTheChamber.SetLeverStateNoNotify(false);
        leverInsideTheChamber.UnlockLever();
    }

    /// <summary>
    /// Timeline from the pull: the outer door closes and the alarm plays at 0 s, the sound at 2 s,
    /// the inside controller returns at 2.5 s, the inner door opens at 4 s, and the chamber lever
    /// resets and unlocks at 5 s.
    /// </summary>
    IEnumerator Coroutine_CompressingAndCloseShipToGoInside()
    {
        leverInsideTheChamber.LockLever();

        doorOutside.SetDoorState(false);

        myAudioSource.PlayOneShot(audioClip_Alarm);
        yield return new WaitForSeconds(2);

        myAudioSource.PlayOneShot(audioClip_Decompressing);

        yield return new WaitForSeconds(0.5f);

        S_GeneralControl.instance.ChangeController_PlayerOutsideToPlayerInside();
        yield return new WaitForSeconds(1.5f);
        doorInside.SetDoorState(true);
        // Sets the ship lever to match the open inner door, so its next pull closes the door from
        // OpenToTheShip.
        leverInsideTheShip.SetLeverStateNoNotify(true);

        yield return new WaitForSeconds(1);
        leverInsideTheChamber.SetLeverStateNoNotify(false);
        leverInsideTheChamber.UnlockLever();
    }
}
