/*
 * Two-state lever that the player presses to flip. A change can come from OnPress, SetLeverState,
 * SetLeverStateNoNotify or the L key. Each one stores the new state and restarts a coroutine that
 * swings rotationLever through maxAngle and then snaps it to a pose stored in Start. Only OnPress
 * and SetLeverState raise OnLeverStateChanged for the ship modules listening. Locking is kept both
 * in isLocked and in the enabled flag of the lever's BoxCollider.
 */
using System.Collections;
using UnityEngine;

public class S_Interactables_BasicLever : MonoBehaviour, IInteractable
{
    public bool leverInitialState = false;
    public bool leverCurrentState = false;
    private Material ledMaterial = null;
    public Transform rotationLever = null;
    public float maxAngle = 180f;
    public float angularSpeed = 120f;
    public Vector3 axis = Vector3.right;
    public Vector3 currentLocalEulers;
    [SerializeField] private float rotationSpeed = 2f;
    [SerializeField] private float maxRotation = 45f;
    public Collider myCollider;
    public bool isLocked = false;
    public Vector3 localOnEulers, localOffEulers;

    public delegate void LeverStateChanged(bool newState);
    public event LeverStateChanged OnLeverStateChanged;

    void Start()
    {
        leverCurrentState = leverInitialState;
        myCollider = gameObject.GetComponent<BoxCollider>();
        // The pose the handle has at start is stored as the on pose, whatever leverInitialState
        // says.
        localOnEulers = rotationLever.localEulerAngles;

        // Only for an off start is the handle turned back by maxAngle and that pose stored as the
        // off pose.
        if(leverInitialState == false)
        {
            rotationLever.Rotate(Vector3.up * -maxAngle);
            localOffEulers = rotationLever.localEulerAngles;
        }
    }

    void Update()
    {
        currentLocalEulers = rotationLever.localEulerAngles;

        if (Input.GetKeyDown(KeyCode.L))
        {
            // Unlike ChangeLeverState, this plays no sound and raises no OnLeverStateChanged, so
            // listening modules keep their old state.
            leverCurrentState = leverCurrentState == true ? false : true;

            // Stops a turn still running, as DefineVisuals does, so two never fight over the handle.
            StopAllCoroutines();
            StartCoroutine(Coroutine_Rotate(leverCurrentState));
        }
    }

    IEnumerator Coroutine_Rotate(bool rotationOn)
    {
        // The turn begins on the frame after the coroutine is started.
        yield return null;

        // The two axes are opposite and delta below is negative, so each frame turns angularSpeed
        // * deltaTime degrees about the negative of axis.
        axis = rotationOn == true ? Vector3.up : Vector3.down;

        float rotatedAngle = 0f;
        // Progress is counted in degrees from Time.deltaTime: with angularSpeed 120 and maxAngle
        // 180 the loop runs about 1.5 seconds, which is about 90 frames of 2 degrees at 60 fps.
        while (rotatedAngle < maxAngle)
        {
            float delta = -angularSpeed * Time.deltaTime;
            rotatedAngle += Mathf.Abs(delta);

            rotationLever.Rotate(axis * delta);

            yield return null;
        }

        // The last step usually goes past maxAngle. This turns back the excess, and the stored
        // pose below then sets the exact angle.
        rotationLever.Rotate(-axis * (maxAngle - rotatedAngle));

        if(rotationOn)
        {
            rotationLever.localEulerAngles = localOnEulers;
        }
        else
        {
            rotationLever.localEulerAngles = localOffEulers;
        }
    }

    /// <summary>
    /// A disabled collider is not hit by physics casts, so the interactor's sphere cast cannot pick
    /// the lever until UnlockLever.
    /// </summary>
    public void LockLever()
    {
        isLocked = true;
        myCollider.enabled = false;
    }

    public void UnlockLever()
    {
        isLocked = false;
        myCollider.enabled = true;
    }

    public void OnHover() { }

    /// <summary>
    /// The interactor calls OnPress whatever CanInteract returns, so the lock is enforced here.
    /// </summary>
    public void OnPress()
    {
        if (isLocked) { return; }
        ChangeLeverState();
    }

    public bool CanInteract()
    {
        return isLocked == false;
    }

    /// <summary>
    /// Sets the state and animates without raising OnLeverStateChanged. Modules call it in Start to
    /// match the lever to their own moduleEnabled without being called back.
    /// </summary>
    public void SetLeverStateNoNotify(bool s)
    {
        leverCurrentState = s;
        DefineVisuals();
    }

    /// <summary>
    /// Same as SetLeverStateNoNotify, but it tells subscribers once the animation has been started.
    /// </summary>
    public void SetLeverState(bool s)
    {
        leverCurrentState = s;
        DefineVisuals();

        OnLeverStateChanged?.Invoke(leverCurrentState);
    }

    /// <summary>
    /// Player path: plays the lever sound at this position, flips the state, animates, then
    /// notifies listeners such as the ship modules.
    /// </summary>
    void ChangeLeverState()
    {
        S_GeneralControl.instance.sfx.LeverActionedInPosition(transform.position);

        leverCurrentState = !leverCurrentState;

        DefineVisuals();

        OnLeverStateChanged?.Invoke(leverCurrentState);
    }

    /// <summary>
    /// The LED colours change only when ledMaterial is set. The rotation restarts on every call,
    /// even when the state did not change.
    /// </summary>
    void DefineVisuals()
    {
        if (ledMaterial != null)
        {
            if (leverCurrentState == true)
            {
                ledMaterial.color = Color.green;
                ledMaterial.SetColor("_EmissionColor", Color.green);
            }
            else
            {
                ledMaterial.color = Color.red;
                ledMaterial.SetColor("_EmissionColor", Color.red);
            }
        }

        StopAllCoroutines();
        StartCoroutine(Coroutine_Rotate(leverCurrentState));
    }

    IEnumerator MoveLever(bool newState)
    {
        Quaternion startRotation = rotationLever.localRotation;

        Quaternion targetRotation = Quaternion.Euler(leverCurrentState ? maxRotation : 0f, 0f, 0f);

        float elapsedTime = 0f;

        float duration = Vector3.Distance(startRotation.eulerAngles, targetRotation.eulerAngles) / (rotationSpeed * 100f);

        while (elapsedTime < duration)
        {
            rotationLever.localRotation = Quaternion.Slerp(startRotation, targetRotation, elapsedTime / duration);

            elapsedTime += Time.deltaTime;

            yield return null;
        }

        rotationLever.localRotation = targetRotation;

        if (newState)
        {
            OnLeverActivated();
        }
        else
        {
            OnLeverDeactivated();
        }
    }

    void OnLeverActivated()
    {

        Debug.Log("Lever activated!");
    }

    void OnLeverDeactivated()
    {

        Debug.Log("Lever deactivated!");
    }

    IEnumerator Coroutine_LeverAction(bool state)
    {
        yield return null;

        if (state == true)
        {
            while (rotationLever.localEulerAngles.x > -70)
            {
                currentLocalEulers = rotationLever.localEulerAngles;
                Debug.Log(rotationLever.localEulerAngles.x);
                rotationLever.Rotate(-Vector3.right * 90 * Time.deltaTime, Space.Self);

                yield return null;
            }
        }
        else
        {
            while (rotationLever.localEulerAngles.x < 0)
            {
                currentLocalEulers = rotationLever.localEulerAngles;
                Debug.Log(rotationLever.localEulerAngles.x);
                rotationLever.Rotate(Vector3.right * 90 * Time.deltaTime, Space.Self);

                yield return null;
            }
        }
    }
}
