/*
 * Lets the player dash with LeftShift by moving the movement script's controller along its move
 * direction for a short time. Each dash spends one of a few charges, and all of them refill
 * together after a delay started by the first spend. While the input manager reports inputs
 * disabled, no dash starts and the rigidbody is stopped.
 */
using UnityEngine;
using System.Collections;

public class PlayerDash : MonoBehaviour
{
    private Player_Movement moveScript;
    
    [Header("Dash Config")]
    public float dashSpeed = 20f;
    public float dashTime = 0.2f;
    public float rechargeDelay = 2f;
    public int maxDashCharges = 3;
    private int currentDashCharges;
    private bool isRecharging = false;
    public Rigidbody rb;

    void Start()
    {
        moveScript = GetComponent<Player_Movement>();
        currentDashCharges = maxDashCharges;
    }

    void Update()
    {
        if (!PlayerInputManager.Instance.inputsEnabled)
        {
            if (rb != null)
            {
                rb.linearVelocity = Vector3.zero;
            }
            return;
        }
        
        if (Input.GetKeyDown(KeyCode.LeftShift) && currentDashCharges > 0)
        {
            StartCoroutine(Dash());
        }
    }

    IEnumerator Dash()
    {
        // Charges come back in one go. With 3 charges and a 2 s delay, dashes at 0 s, 1 s and 1.5
        // s empty the pool, and all 3 return at 2 s because the timer began with the first dash.
        currentDashCharges--;
        if (!isRecharging)
        {
            StartCoroutine(RechargeDash());
        }

        float startTime = Time.time;
        while (Time.time < startTime + dashTime)
        {
            // At 20 units/s for 0.2 s the dash covers about 4 units, in whatever direction the
            // movement script last stored.
            moveScript.controller.Move(moveScript.moveDir.normalized * dashSpeed * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator RechargeDash()
    {
        isRecharging = true;
        yield return new WaitForSeconds(rechargeDelay);
        currentDashCharges = maxDashCharges;
        isRecharging = false;
    }
}
