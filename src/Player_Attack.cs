/*
 * Reads mouse and keyboard input to choose among light, heavy, ranged, dash and fury attacks. Each
 * attack clears canAttack, and a delayed ResetAttack call sets it again. The left button is timed
 * from press to release to choose light or heavy, and only the light attack does a hit test,
 * damaging tagged enemies and bosses inside a sphere around attackPoint. Every attack asks
 * Player_Inventory which animal form is equipped for its style and logs it. While a dialogue is
 * active, input is skipped and the rigidbody stopped.
 */
using UnityEngine;

public class Player_Attack : MonoBehaviour
{
    [Header("Configurações de Ataque")]
    public AttackType currentAttackType;
    public float attackCooldown = 0.2f;
    private bool canAttack = true;
    public float heavyAttackThreshold = 0.5f;
    private bool isChargingHeavy = false;
    private float attackStartTime;

    [Header("Alcances de Ataque")]
    public float lightAttackRange = 2f;
    public float heavyAttackRange = 3f;
    public float dashAttackRange = 1.5f;
    public Transform rangedProjectile;
    public Transform attackPoint;
    public Rigidbody rb;

    /// <summary>
    /// Assigned in Awake by every instance with no duplicate check, so the last one to wake is the
    /// one kept.
    /// </summary>
    public static Player_Attack Instance;
    public PlayerAnimatorController animatorController;

    public enum AttackType { Light, Heavy, Ranged, Dash, Fury }

    public Collider[] hitEnemies;

    void Start()
    {
        animatorController = GetComponent<PlayerAnimatorController>();
    }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (DialogueManager.Instance != null && DialogueManager.Instance.IsDialogueActive)
        {
            if (rb != null)
            {
                rb.linearVelocity = Vector3.zero;
            }
            return;
        }

        // Pressing starts the timer and releasing picks the attack by hold time. With threshold
        // 0.5, a 0.3 s hold gives a light attack and a 0.6 s hold gives a heavy one. A press with
        // LeftShift held is the dash attack below and starts no charge.
        if (Input.GetMouseButtonDown(0) && canAttack && !Input.GetKey(KeyCode.LeftShift))
        {
            attackStartTime = Time.time;
            isChargingHeavy = true;
        }
        // The release does not check canAttack, only that a charge was started by a press made
        // while attacks were allowed.
        if (Input.GetMouseButtonUp(0) && isChargingHeavy)
        {
            if (Time.time - attackStartTime >= heavyAttackThreshold)
            {
                HeavyAttack();
            }
            else
            {
                LightAttack();
            }
            // The animator counter advances after either a light or a heavy release.
            animatorController.AlterarContador();
            isChargingHeavy = false;
        }
        if (Input.GetMouseButtonDown(1) && canAttack)
        {
            RangedAttack();
        }
        // Fires on the same left-click press as the charge start above, but that start is blocked
        // while LeftShift is held, so the two never both happen.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetMouseButtonDown(0) && canAttack)
        {
            DashAttack();
        }
        if (Input.GetKeyDown(KeyCode.R) && canAttack)
        {
            FuryAttack();
        }
    }

    void LightAttack()
    {
        canAttack = false;
        string equippedAnimal = Player_Inventory.Instance.GetEquippedAnimalForm(Player_Inventory.AttackStyleType.Light);
        Debug.Log("Performing Light Attack with " + equippedAnimal);

        animatorController.OnAttackInput();

        // Every collider overlapping the sphere is tested, on any layer, and the results stay in
        // the public hitEnemies field.
        hitEnemies = Physics.OverlapSphere(attackPoint.position, lightAttackRange);

        foreach (var enemy in hitEnemies)
        {
            if (enemy.CompareTag("Enemy"))
            {
                Enemy_Manager enemyComponent = enemy.GetComponent<Enemy_Manager>();
                if (enemyComponent != null)
                {
                    // Regular enemies take a fixed 1 damage here, not the Player_Manager Damage
                    // stat.
                    enemyComponent.TakeDamage(1);
                }
            }

            if (enemy.CompareTag("Boss"))
            {
                ChaosPrinterBoss bossComponent = enemy.GetComponent<ChaosPrinterBoss>();
                if (bossComponent != null)
                {
                    bossComponent.TakeDamage();
                }
            }
        }
        // Invoked by method name, so renaming ResetAttack would stop attacks from ever being
        // re-enabled. With attackCooldown 0.2, the next attack is allowed after 0.2 s.
        Invoke("ResetAttack", attackCooldown);
    }

    void HeavyAttack()
    {
        canAttack = false;
        string equippedAnimal = Player_Inventory.Instance.GetEquippedAnimalForm(Player_Inventory.AttackStyleType.Heavy);
        Debug.Log("Performing Heavy Attack with " + equippedAnimal);

        // Heavy attacks wait twice the base cooldown, 0.4 s at the default 0.2.
        Invoke("ResetAttack", attackCooldown * 2);
    }

    void RangedAttack()
    {
        canAttack = false;
        string equippedAnimal = Player_Inventory.Instance.GetEquippedAnimalForm(Player_Inventory.AttackStyleType.Ranged);
        Debug.Log("Performing Ranged Attack with " + equippedAnimal);

        if (rangedProjectile != null)
        {
            // The projectile takes the attack point's position and rotation.
            Instantiate(rangedProjectile, attackPoint.position, attackPoint.rotation);
        }

        // 0.3 s at the default cooldown of 0.2.
        Invoke("ResetAttack", attackCooldown * 1.5f);
    }

    void DashAttack()
    {
        canAttack = false;
        string equippedAnimal = Player_Inventory.Instance.GetEquippedAnimalForm(Player_Inventory.AttackStyleType.Dash);
        Debug.Log("Performing Dash Attack with " + equippedAnimal);

        Invoke("ResetAttack", attackCooldown);
    }

    void FuryAttack()
    {
        canAttack = false;
        string equippedAnimal = Player_Inventory.Instance.GetEquippedAnimalForm(Player_Inventory.AttackStyleType.Fury);
        Debug.Log("Performing Fury Attack with " + equippedAnimal);

        Invoke("ResetAttack", attackCooldown);
    }

    void ResetAttack()
    {
        canAttack = true;
    }

    public void ChangeAttackType(AttackType newType)
    {
        currentAttackType = newType;
    }

    void OnDrawGizmos()
    {
        // Editor-only view of the three ranges around attackPoint: red for light, yellow for
        // heavy, blue for dash.
        if (attackPoint == null) return;

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(attackPoint.position, lightAttackRange);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(attackPoint.position, heavyAttackRange);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(attackPoint.position, dashAttackRange);
    }
}
