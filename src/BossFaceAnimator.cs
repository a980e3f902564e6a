/*
 * Drives the boss face Animator with triggers and remembers the last lasting face, so the short
 * damage face can fall back to it. Both damage entry points start a 0.1 second coroutine that
 * reapplies that face unless a stored condition refuses, and a new hit cancels the pending one.
 * Every trigger is reset before another is set.
 */
using System.Collections;
using UnityEngine;

public class BossFaceAnimator : MonoBehaviour
{
    [Header("Referência ao Animator do Rosto")]
    public Animator faceAnimator;

    private readonly int sleepTrigger = Animator.StringToHash("Sleep");
    private readonly int loadTrigger = Animator.StringToHash("Load");
    private readonly int scareTrigger = Animator.StringToHash("Scare");
    private readonly int dangerTrigger = Animator.StringToHash("Danger");
    private readonly int angryTrigger = Animator.StringToHash("Angry");
    private readonly int stunTrigger = Animator.StringToHash("Stun");
    private readonly int takeDamageTrigger = Animator.StringToHash("TakeDamage");
    private readonly int dieTrigger = Animator.StringToHash("Die");

    private BossFaceState currentFace = BossFaceState.None;
    /// <summary>
    /// The face that the damage face returns to. Only Sleeping, Scare, Danger, Angry and Stun
    /// update it, so Loading and Die are never restored to.
    /// </summary>
    private BossFaceState lastPersistentFace = BossFaceState.None;
    private Coroutine restoreRoutine;
    /// <summary>
    /// Only SetTakeDamage sets this, and the value is kept afterwards, so a damage face started
    /// through SetFace is also checked against the last condition given.
    /// </summary>
    private System.Func<bool> canRestoreFace;

    //Private
    private void ResetAllTriggers()
    {
        // Clears every pending trigger so one set earlier and not yet consumed cannot fire after
        // the new one.
        if (!faceAnimator) return;
        faceAnimator.ResetTrigger(sleepTrigger);
        faceAnimator.ResetTrigger(loadTrigger);
        faceAnimator.ResetTrigger(scareTrigger);
        faceAnimator.ResetTrigger(dangerTrigger);
        faceAnimator.ResetTrigger(angryTrigger);
        faceAnimator.ResetTrigger(stunTrigger);
        faceAnimator.ResetTrigger(takeDamageTrigger);
        faceAnimator.ResetTrigger(dieTrigger);
    }

    //Public
    public enum BossFaceState
    {
        SleepingFace,
        LoadingFace,
        ScareFace,
        DangerFace,
        AngryFace,
        StunFace,
        DieFace,
        TakeDamageFace,
        None
    }

    public void SetFace(BossFaceState newFace)
    {
        if (!faceAnimator) return;

        // The damage face skips the same-face check below, so repeated hits restart it and push
        // the restore back another 0.1 seconds.
        if (newFace == BossFaceState.TakeDamageFace)
        {
            ResetAllTriggers();
            faceAnimator.SetTrigger(takeDamageTrigger);
            currentFace = BossFaceState.TakeDamageFace;

            if (restoreRoutine != null)
                StopCoroutine(restoreRoutine);

            restoreRoutine = StartCoroutine(RestoreLastFaceAfter(0.1f));
            return;
        }

        // Repeating a lasting face is ignored, so the loading loop that calls this every 0.7
        // seconds does not retrigger the animation.
        if (currentFace == newFace) return;

        ResetAllTriggers();
        currentFace = newFace;

        switch (newFace)
        {
            case BossFaceState.SleepingFace:
                faceAnimator.SetTrigger(sleepTrigger);
                lastPersistentFace = BossFaceState.SleepingFace;
                break;
            case BossFaceState.LoadingFace:
                faceAnimator.SetTrigger(loadTrigger);
                break;
            case BossFaceState.ScareFace:
                faceAnimator.SetTrigger(scareTrigger);
                lastPersistentFace = BossFaceState.ScareFace;
                break;
            case BossFaceState.DangerFace:
                faceAnimator.SetTrigger(dangerTrigger);
                lastPersistentFace = BossFaceState.DangerFace;
                break;
            case BossFaceState.AngryFace:
                faceAnimator.SetTrigger(angryTrigger);
                lastPersistentFace = BossFaceState.AngryFace;
                break;
            case BossFaceState.StunFace:
                faceAnimator.SetTrigger(stunTrigger);
                lastPersistentFace = BossFaceState.StunFace;
                break;
            case BossFaceState.TakeDamageFace:
                faceAnimator.SetTrigger(takeDamageTrigger);
                break;
            case BossFaceState.DieFace:
                faceAnimator.SetTrigger(dieTrigger);
                break;
        }
    }

    public void SetTakeDamage(System.Func<bool> restoreCondition = null)
    {
        if (!faceAnimator) return;

        Debug.Log("✅ SetTakeDamage chamado");

        // Plays the state named takeDamage on layer 0 from its start instead of using a trigger,
        // so the clip restarts even mid-play.
        faceAnimator.Play("takeDamage", 0, 0f);
        currentFace = BossFaceState.TakeDamageFace;

        if (restoreRoutine != null)
            StopCoroutine(restoreRoutine);

        // A null condition becomes one that always allows the restore.
        canRestoreFace = restoreCondition ?? (() => true);
        restoreRoutine = StartCoroutine(RestoreLastFaceAfter(0.1f));
    }

    private IEnumerator RestoreLastFaceAfter(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (canRestoreFace != null && !canRestoreFace.Invoke())
        {
            Debug.Log("🛑 [FaceAnimator] Cancelada restauração: condição não satisfeita.");
            yield break;
        }

        // currentFace is still TakeDamageFace here, so the same-face check in SetFace never blocks
        // this. A None face only clears the triggers.
        SetFace(lastPersistentFace);
    }

    // ==== CALLBACK DE DANO ====
    public System.Action onDamageCallback;

    public void NotifyDamageTaken()
    {
        onDamageCallback?.Invoke();
    }
}
