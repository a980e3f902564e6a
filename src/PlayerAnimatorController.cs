using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives the player's movement blend tree, aim and shoot, the attack combos and the weapon trails.
/// </summary>
public class PlayerAnimatorController : MonoBehaviour
{
    private Animator animator;
    private const string BLEND_PARAM = "Blend";

    // Labels para o Attack
    private const string Combo_1 = "Combo_1";
    private const string Combo_2 = "Combo_2";
    private const string Combo_3 = "Combo_3";
    [SerializeField] private int comboStep = 0;
    [SerializeField] float comboResetTime = 1f;
    [SerializeField] private float comboTimer = 0f;

    private bool isComboWindowOpen = false;

    [Header("Trail Renderers to control")]
    public List<TrailRenderer> trails = new List<TrailRenderer>();

    // Labels para o Aim
    private const string AIMING_BOOL = "Aiming";
    private const string SHOOT_TRIGGER = "Shoot";

    /// <summary>
    /// Counter that animation events raise, capped at 2 and sent each frame as ComboAtaque.
    /// </summary>
    public int contador = 0;

    // O método deve ser público para que o Animation Event possa chamá-lo
    public void AlterarContador()
    {
        // Incrementa o contador
        contador++;

        // Limita o contador a no máximo 2
        if (contador >= 2)
        {
            contador = 2;
        }

        // Ativa o parâmetro "isAttacking"
        animator.SetBool("isAttacking", true);
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        // Sent every frame, so Animator always shows the current counter, including after a reset.
        animator.SetInteger("ComboAtaque", contador);

        if (comboStep > 0)
        {
            // comboStep and contador share this timer; the counter's own timeout below runs only
            // while comboStep is 0, so the timer advances once a frame.
            comboTimer += Time.deltaTime;
            if (comboTimer > comboResetTime)
            {
                ResetCombo();
            }
        }


        //PROGRAMA QUE RESETA O CONTADOR SE PASSAR UM TEMPO
        if (contador > 0 && comboStep == 0)
        {
            comboTimer += Time.deltaTime;
            if (comboTimer > comboResetTime)
            {
                comboTimer = 0f;
                contador = 0;  // Reseta o contador após o timeout
                animator.SetBool("isAttacking", false); // Desativa a transição
            }
        }
    }

    // Método de ataque
    public void OnAttackInput()
    {
        // Without an open combo window, a press at step 1 or 2 fires no trigger.
        if (comboStep == 0)
        {
            animator.SetTrigger(Combo_1);
            comboStep = 1;
            comboTimer = 0f;
        }
        else if (comboStep == 1 && isComboWindowOpen)
        {
            animator.SetTrigger(Combo_2);
            comboStep = 2;
            comboTimer = 0f;
        }
        else if (comboStep == 2 && isComboWindowOpen)
        {
            animator.SetTrigger(Combo_3);
            comboStep = 0;
            comboTimer = 0f;
        }

        // The branches above set the next comboStep themselves. A press uses up the window, so the
        // next step waits for its animation to open it again.
        isComboWindowOpen = false;
    }

    public void OpenComboWindow()
    {
        // This only opens the window; the next attack press closes it.
        isComboWindowOpen = true;
    }

    public void ResetCombo()
    {

        comboStep = 0;
        comboTimer = 0f;

        contador = 0;
        animator.SetBool("isAttacking", false);
    }

    // Métodos para gerenciar o Blend Tree

    public void SetIdle()
    {
        // Blend values 0 to 3 select Idle, Run, Talking and Dead in the blend tree.
        animator.SetFloat(BLEND_PARAM, 0f); // Ajusta o valor para 0 (Idle)
    }

    public void SetRun()
    {
        animator.SetFloat(BLEND_PARAM, 1f); // Ajusta o valor para 1 (Run)
    }

    public void SetTalking()
    {
        animator.SetFloat(BLEND_PARAM, 2f); // Ajusta o valor para 2 (Talking)
    }

    public void SetDead()
    {
        animator.SetFloat(BLEND_PARAM, 3f); // Ajusta o valor para 3 (Dead)
    }
    //METODOS PARA O AIM
    public void SetAiming(bool isAiming)
    {
        animator.SetBool(AIMING_BOOL, isAiming);
    }

    public void PlayShoot()
    {
        animator.SetTrigger(SHOOT_TRIGGER);
    }

    //Metodos para ligar o Trail

    public void EnableAllTrails()
    {
        foreach (var trail in trails)
        {
            if (trail != null)
                trail.emitting = true;
        }
    }

    public void DisableAllTrails()
    {
        foreach (var trail in trails)
        {
            if (trail != null)
                trail.emitting = false;
        }
    }
}
