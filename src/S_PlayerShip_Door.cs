using System.Collections;
using UnityEngine;

/// <summary>
/// Two-part sliding door. The parts move apart by openDistance and shut again a while after the
/// player leaves.
/// </summary>
public class S_PlayerShip_Door : MonoBehaviour
{
    [Header("Door Parts")]
    [SerializeField] private Transform leftDoorPart;
    [SerializeField] private Transform rightDoorPart;

    [Header("Movement Settings")]
    [SerializeField] private float openDistance = 2f;
    [SerializeField] private float openSpeed = 2f;
    [SerializeField] private float closeDelay = 3f;

    [Header("Optional")]
    [SerializeField] private AudioSource doorSound;

    // To store the closed positions of the door parts
    private Vector3 leftDoorClosed;
    private Vector3 rightDoorClosed;

    private bool isOpen = false;
    private Coroutine doorCoroutine;
    private Coroutine closeCoroutine;

    public bool skipSoundForFollowingStateChange = false;

    void Start()
    {
        // Store the closed positions of the doors
        if (leftDoorPart != null) leftDoorClosed = leftDoorPart.localPosition;
        if (rightDoorPart != null) rightDoorClosed = rightDoorPart.localPosition;
    }

    void OnDestroy()
    {
    }
    /// <summary>
    /// Changes state with no sound. The flag is set only when a change will really start a move, so
    /// it can't mute a later one.
    /// </summary>
    public void ForceDoorState(bool state)
    {
        if(isOpen != state)
        {
            skipSoundForFollowingStateChange = true;
            SetDoorState(state);
        }
    }
    public void SetDoorState(bool state)
    {
        // Ignores repeat requests, and stops any move still running, and any pending close, so
        // neither can pull the parts back toward an old target.
        if (state != isOpen)
        {
            isOpen = state;
            if (closeCoroutine != null) StopCoroutine(closeCoroutine);
            if (doorCoroutine != null) StopCoroutine(doorCoroutine);
            doorCoroutine = StartCoroutine(MoveDoorParts(isOpen));
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The player is back in the doorway, so the close timer from the last exit is dropped.
            if (closeCoroutine != null) StopCoroutine(closeCoroutine);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && isOpen)
        {
            // Each exit starts a fresh timer in place of any earlier one. The timer closes the door
            // only if it is still open when the delay ends.
            if (closeCoroutine != null) StopCoroutine(closeCoroutine);
            closeCoroutine = StartCoroutine(CloseDoorAfterDelay());
        }
    }

    private IEnumerator CloseDoorAfterDelay()
    {
        yield return new WaitForSeconds(closeDelay);
        if (isOpen)
        {
            isOpen = false;
            if (doorCoroutine != null) StopCoroutine(doorCoroutine);
            doorCoroutine = StartCoroutine(MoveDoorParts(false));
        }
    }

    private IEnumerator MoveDoorParts(bool opening)
    {
        float elapsedTime = 0f;
        // openSpeed 2 gives a 0.5 s move. Each move starts from where the parts are now, so
        // reversing partway through has no jump.
        float duration = 1f / openSpeed;

        // Calculate target positions for left and right doors
        Vector3 leftTarget = leftDoorClosed + (opening ? Vector3.left * openDistance : Vector3.zero);
        Vector3 rightTarget = rightDoorClosed + (opening ? Vector3.right * openDistance : Vector3.zero);

        // Start positions
        Vector3 leftStart = leftDoorPart.localPosition;
        Vector3 rightStart = rightDoorPart.localPosition;

        if(skipSoundForFollowingStateChange == false)
        {
            //Play Sound
            if (doorSound != null)
            {
                doorSound.Play();
            }
        }
        else
        {
            // The flag is used up by a single move.
            skipSoundForFollowingStateChange = false;
        }

        while (elapsedTime < duration)
        {
            float t = elapsedTime / duration;
            float smoothedT = Mathf.SmoothStep(0f, 1f, t);

            if (leftDoorPart) leftDoorPart.localPosition = Vector3.Lerp(leftStart, leftTarget, smoothedT);
            if (rightDoorPart) rightDoorPart.localPosition = Vector3.Lerp(rightStart, rightTarget, smoothedT);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The loop stops just short of t = 1, so the targets are set here to finish exactly.
        if (leftDoorPart) leftDoorPart.localPosition = leftTarget;
        if (rightDoorPart) rightDoorPart.localPosition = rightTarget;
    }
}
