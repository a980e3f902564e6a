using System.Collections;
using UnityEngine;

/// <summary>
/// Freezes the player for a set time by disabling both the movement script and the controller, then
/// restores them.
/// </summary>
public class Player_StunHandler : MonoBehaviour
{
    private Player_Movement movementScript;
    private CharacterController controller;
    private bool wasMovementEnabled = true;
    private bool isStunned = false;

    private void Awake()
    {
        movementScript = GetComponent<Player_Movement>();
        controller = GetComponent<CharacterController>();

        if (movementScript == null)
        {
            Debug.LogError("❌ Player_Movement não encontrado no GameObject!");
        }

        if (controller == null)
        {
            Debug.LogError("❌ CharacterController não encontrado no GameObject!");
        }
    }

    public void Stun(float duration)
    {
        if (movementScript == null)
            return;

        // Remembers the prior state so recovery does not turn on a movement script that was
        // already off before the stun. A stun during another keeps the state from before the
        // first, which the first stun turned off.
        if (!isStunned)
            wasMovementEnabled = movementScript.enabled;
        isStunned = true;

        if (wasMovementEnabled)
        {
            movementScript.enabled = false;
        }

        if (controller != null && controller.enabled)
        {
            controller.enabled = false;
        }

        // Overlapping stuns each start their own coroutine; the first to finish re-enables
        // movement.
        StartCoroutine(RecoverFromStun(duration));
    }

    private IEnumerator RecoverFromStun(float delay)
    {
        yield return new WaitForSeconds(delay);
        isStunned = false;

        if (controller != null && !controller.enabled)
        {
            controller.enabled = true;
        }

        if (wasMovementEnabled && movementScript != null)
        {
            movementScript.enabled = true;
        }

        Debug.Log("✅ Stun finalizado");
    }
}
