using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Boss controller. It sleeps until first hit, steps through four health-based phases behind a
/// shielded loading delay, and hands over to a death state.
/// </summary>
public class ChaosPrinterBoss : MonoBehaviour
{
    public static ChaosPrinterBoss Instance;

    [Header("Components")]
    public Transform player;
    public GameObject shield;
    public Renderer[] renderers; // Renderers of chaos printer for smokeEffect
    private NavMeshAgent navMeshAgent;
    public BossStateMachine stateMachine;

    [Header("Stats")]
    public float maxHealth = 300f;
    [SerializeField]
    public float CurrentHealth;
    public List<GameObject> currentEnemies = new List<GameObject>();
    public GameObject barreiraDeEntrada; // Referência para a parede que aparece

    public NavMeshAgent NavMeshAgent => navMeshAgent;

    public enum BossPhase { Phase1, Phase2, Phase3, Phase4 }
    [HideInInspector]
    public BossPhase currentPhase = BossPhase.Phase1;

    [HideInInspector]
    public bool isVulnerable = false;
    [HideInInspector]
    public bool isDashing = false;

    [HideInInspector]
    public bool isFirstCycleOfCurrentPhase = true; // Controla se ainda é o primeiro ciclo

    [Header("Enemy Spawning")]
    public GameObject[] enemyPrefabs;
    public Transform[] spawnPoints;

    [Header("Movement")]
    public float circleDistance = 5f;
    public Transform[] runPoints;
    public float runSpeed = 12f;
    public float chaseSpeed = 3f;
    public float furySpeed = 15f;

    [Header("Dash Trail Controle")]
    public float trailMergeDistance = 1f;    // Distância mínima para reutilizar o mesmo trail
    public float trailAngleTolerance = 10f;  // Graus máximos para considerar mesma direção
    List<GameObject> activeDashTrails = new List<GameObject>();

    [Header("Visual")]
    public Transform frontTransform;
    public Transform bossVisualTransform;

    [Header("Feedback Visual de Dano")]
    public GameObject hitParticlePrefab;

    [Header("Fase 2 - Dash de retorno")]
    public Transform centerOfMap;
    public float dashSpeed = 25f;
    public float dashDuration = 0.3f;
    public LayerMask wallLayer;
    public float wallCheckRadius = 1f;
    public float safeDistanceFromPlayer = 10f;

    [Header("Fase 3")]
    public Transform[] phase3DashWaypoints;
    public int phase3TotalDashes = 3;
    public int phase3EnemyCount = 4;
    public GameObject dashDamageTrailPrefab;
    public float dashTrailSpawnInterval = 0.2f;
    public float dashTrailDuration = 2f;
    public float phase3OverheatDuration = 6f;

    [Header("Fase 4")]
    public Transform[] phase4DashWaypoints;
    public float phase4OverheatDuration = 6f;


    public GameObject overheatExplosionPrefab;
    [Header("🌀 Morte do Boss")]
    public GameObject deathSmokeEffect;
    public Transform smokePoint;

    // Referências às barreiras
    public GameObject barreiraDeSaida; // A barreira que só desativa após a morte do Boss
    private DeathState deathState; // Estado de morte
    private bool isDead = false;

    //Awake
    [HideInInspector]
    public bool isAwakened = false;

    [Header("Overheat Settings")]
    public GameObject overheatSmokeEffectPrefab;
    public Transform overheatSmokeOrigin;

    [Header("Face Animator")]
    public BossFaceAnimator faceAnimator;

    [HideInInspector]
    public bool isInPhaseTransition = false;

    [HideInInspector]
    public bool isInStunnedState = false;

    [HideInInspector]
    public bool hasHitPlayerThisDash = false;


    [HideInInspector]
    public KnockbackSource currentKnockbackSource = KnockbackSource.None;
    public enum KnockbackSource { None, Shield, Body }

    private Phase1 phase1;
    private Phase2 phase2;
    private Phase3 phase3;
    private Phase4 phase4;
    
    /// <summary>
    /// Health is reset here. NavMesh rotation is disabled so the boss's facing is set by its own
    /// code.
    /// </summary>
    void Start()
    {
        CurrentHealth = maxHealth;
        // The player kept from an earlier scene, not the scene's own copy that destroys itself.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        navMeshAgent = GetComponent<NavMeshAgent>();
        navMeshAgent.updateRotation = false;
        deathState = new DeathState(this);

        if (faceAnimator == null)
            faceAnimator = GetComponent<BossFaceAnimator>();

        phase1 = new Phase1(this);
        phase2 = new Phase2(this);
        phase3 = new Phase3(this);
        phase4 = new Phase4(this);

        // Boss parado no começo:
        currentPhase = BossPhase.Phase1;
        isAwakened = false;

        faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.SleepingFace);
        // Left vulnerable while asleep so the first hit can get through and wake the boss.
        SetInvulnerable(false);
    }

    void Update()
    {

        if (isDead)
        {
            deathState?.Update();
            return;
        }

        // All four phases are ticked every frame whatever currentPhase is.
        phase1?.Update();
        phase2?.Update();
        phase3?.Update();
        phase4?.Update();

        //Debug para poder remover o enimigos de uma fase sem ser preciso a sua morte----------------
        if (Input.GetKeyDown(KeyCode.K))
        {
            KillAllEnemies();
            Debug.Log("☠️ [DEBUG] Todos os inimigos foram eliminados com a tecla K.");
        }
        //--------------------------------------------------------------------------------------------
    }




    public void TakeDamage()
    {
        // Hits are ignored after death and while the shield is up.
        if (isDead || !isVulnerable) return;

        //Efeito de dano do Printer
        StartCoroutine(Shake(0.08f, 0.15f)); 


        // Instanciar partículas de hit no ponto do impacto
        if (hitParticlePrefab != null)
        {
            Vector3 hitPosition = transform.position + Vector3.up * 1.5f; // opcionalmente melhorado com raycast real
            Instantiate(hitParticlePrefab, hitPosition, Quaternion.identity);
        }

        // The waking hit only starts the fight. It deals no damage and does not flash the face.
        if (!isAwakened)
        {
            StartBossFight();
            return;
        }

        CurrentHealth -= Player_Manager.instance.Damage;
        Debug.Log($"💥 Boss levou dano! Vida atual: {CurrentHealth}");

        if (CurrentHealth <= 0)
        {
            Die();
            return;
        }

        // Aqui só executa se não morreu
        faceAnimator?.SetTakeDamage(() => isVulnerable);
        // A phase change stops every phase, raises the shield and restarts under the new phase
        // after the loading delay.
        BossPhase oldPhase = currentPhase;
        CheckPhaseTransition();
        // Se a fase mudou, zerar tudo imediatamente
        if (currentPhase != oldPhase)
        {
            phase1.SetActive(false);
            phase2.SetActive(false);
            phase3.SetActive(false);
            phase4.SetActive(false);

            SetInvulnerable(true);

            StartCoroutine(DelayedPhaseStart());
        }

    }

    /// <summary>
    /// Jitters only horizontally, then takes its own last offset back off, so a body moved by its
    /// agent or a second hit's shake is not snapped back to an old position.
    /// </summary>
    IEnumerator Shake(float intensity = 0.08f, float duration = 0.15f)
    {
        Transform target = bossVisualTransform != null ? bossVisualTransform : transform;
        Vector3 lastOffset = Vector3.zero;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            Vector3 offset = Random.insideUnitSphere * intensity;
            offset.y = 0; // Evita que o boss tremende na vertical

            target.localPosition += offset - lastOffset;
            lastOffset = offset;

            elapsed += Time.deltaTime;
            yield return null;
        }

        target.localPosition -= lastOffset;
    }

    /// <summary>
    /// The loop runs for elapsed = 0, 0.7, … 3.5, which is 6 waits or about 4.2 s. Only the first
    /// SetFace fires the trigger because repeats of the same face are ignored.
    /// </summary>
    private IEnumerator DelayedPhaseStart()
    {
        float delay = 4f;
        float elapsed = 0f;
        float loopInterval = 0.7f; // Duração de cada rosto de carregamento

        // Loop de rosto "Loading" durante a espera
        while (elapsed < delay)
        {
            faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.LoadingFace);
            yield return new WaitForSeconds(loopInterval);
            elapsed += loopInterval;
        }

        // Após o delay, ativa a fase e troca o rosto correto
        switch (currentPhase)
        {
            case BossPhase.Phase1:
                faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.AngryFace);
                phase1.SetActive(true);
                break;

            case BossPhase.Phase2:
                faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.ScareFace);
                phase2.SetActive(true);
                break;

            case BossPhase.Phase3:
            case BossPhase.Phase4:
                faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.DangerFace);
                if (currentPhase == BossPhase.Phase3)
                    phase3.SetActive(true);
                else
                    phase4.SetActive(true);
                break;
        }
    }


    /// <summary>
    /// With maxHealth 300 the thresholds are 250, 200 and 150. The else-if allows only one step per
    /// call, so a hit from 260 to 140 moves only to Phase2.
    /// </summary>
    public void CheckPhaseTransition()
    {
        if (CurrentHealth <= 250 && currentPhase == BossPhase.Phase1)
        {
            currentPhase = BossPhase.Phase2;
            isFirstCycleOfCurrentPhase = true;
            Debug.Log("⏩ Transição para Fase 2");
        }
        else if (CurrentHealth <= 200 && currentPhase == BossPhase.Phase2)
        {
            currentPhase = BossPhase.Phase3;
            isFirstCycleOfCurrentPhase = true;
            Debug.Log("⏩ Transição para Fase 3");
        }
        else if (CurrentHealth <= 150 && currentPhase == BossPhase.Phase3)
        {
            currentPhase = BossPhase.Phase4;
            isFirstCycleOfCurrentPhase = true;
            Debug.Log("⏩ Transição para Fase 4");
        }
    }

    void Die()
    {
        // The isDead check makes a second call do nothing.
        if (isDead) return;  // Já morreu

        Debug.Log("☠️ Boss morreu!");

        // Desativa a barreira de saída (se houver)
        if (barreiraDeSaida != null)
        {
            barreiraDeSaida.SetActive(false);  // Desativa a barreira de saída
        }

        // Rosto de morte e limpeza de fase
        faceAnimator?.SetFace(BossFaceAnimator.BossFaceState.DieFace);
        KillAllEnemies();
        phase1.SetActive(false);
        phase2.SetActive(false);
        phase3.SetActive(false);
        phase4.SetActive(false);

        // Marca o boss como morto
        isDead = true;

        // Desativa a logica do boss com o scrip da morte 
        deathState.SetActive(true);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        // Se for dash do corpo do boss, aplicar stun + dano + knockback
        if (isDashing && currentKnockbackSource == KnockbackSource.Body && !hasHitPlayerThisDash)
        {
            Rigidbody rb = other.GetComponent<Rigidbody>();
            if (rb != null)
            {
                ApplyHeraldKnockback(rb, other.gameObject);
                Debug.Log("💥 Dano/stun por dash do corpo aplicados!");
            }
        }
    }

    public void ApplyHeraldKnockback(Rigidbody playerRb, GameObject playerObj)
    {
        // Latched before the coroutine starts so overlapping contacts cannot start a second
        // knockback.
        if (hasHitPlayerThisDash) return;
        hasHitPlayerThisDash = true;

        StartCoroutine(HeraldKnockbackCoroutine(playerRb, playerObj));
    }

    private IEnumerator HeraldKnockbackCoroutine(Rigidbody playerRb, GameObject playerObj)
    {
        CharacterController controller = playerObj.GetComponent<CharacterController>();
        Player_StunHandler stunHandler = playerObj.GetComponent<Player_StunHandler>();

        // The boss collider is off through the end of this frame and the next, so it is out of the
        // way while the impulse is applied.
        Collider bossCollider = this.GetComponent<Collider>();
        if (bossCollider != null)
            bossCollider.enabled = false;

        yield return new WaitForEndOfFrame();
        yield return null;

        if (bossCollider != null)
            bossCollider.enabled = true;

        // Velocity is zeroed so the impulse sets the launch on its own instead of adding to
        // existing motion.
        playerRb.linearVelocity = Vector3.zero;
        playerRb.angularVelocity = Vector3.zero;

        // A horizontal unit direction with y = 1.2 has length about 1.56, clamped to 1.5. That
        // gives roughly a 37.5 impulse at about 50° upward.
        Vector3 dir = (playerObj.transform.position - transform.position).normalized;
        dir.y = 1.2f;
        dir = Vector3.ClampMagnitude(dir, 1.5f);

        playerRb.AddForce(dir * 25f, ForceMode.Impulse); // Força da velocidade

        // Causa dano ao jogador
        if (Player_Manager.instance != null)
        {
            // Aplica 3 de dano
            Player_Manager.instance.TakeDamage(3);
            Debug.Log($"💥 Player levou {3} de dano! Vida atual: {Player_Manager.instance.Health}");
        }

        // ⚠️ Espera o player ser desacelerado pelo código no controller antes de stunar
        yield return new WaitForSeconds(0.3f);

        // Aplica stun
        if (stunHandler != null)
        {
            stunHandler.Stun(1.2f);
            Debug.Log("🧠 Player foi stunado!");
        }
    }

    /// <summary>
    /// Keeps overlapping trails from stacking. An existing trail within trailMergeDistance that
    /// faces within trailAngleTolerance degrees is replaced by the new one.
    /// </summary>
    public void SpawnDashTrail(Vector3 position, Vector3 direction)
    {
        // Remove qualquer trail antigo muito próximo ou com direção parecida
        for (int i = activeDashTrails.Count - 1; i >= 0; i--)
        {
            var oldTrail = activeDashTrails[i];
            if (oldTrail == null)
            {
                activeDashTrails.RemoveAt(i);
                continue;
            }

            float dist = Vector3.Distance(oldTrail.transform.position, position);
            float angle = Vector3.Angle(oldTrail.transform.forward, direction);

            if (dist < trailMergeDistance && angle < trailAngleTolerance)
            {
                Debug.Log($"🧹 Trail removido (dist={dist:F2}, angle={angle:F2})");
                Destroy(oldTrail);
                activeDashTrails.RemoveAt(i);
            }

        }

        // Instancia novo trail
        GameObject newTrail = Instantiate(dashDamageTrailPrefab, position, Quaternion.identity);
        newTrail.transform.forward = direction;

        // Each trail destroys itself after dashTrailDuration and is later purged from the list as
        // null.
        Destroy(newTrail, dashTrailDuration);
        activeDashTrails.Add(newTrail);

        Debug.Log($"✅ Novo trail instanciado em {position}");
    }

    /// <summary>
    /// The shield being on and the boss being vulnerable are always opposites.
    /// </summary>
    public void SetInvulnerable(bool active)
    {
        isVulnerable = !active;
        ActivateShield(active);
    }

    public void ActivateShield(bool active)
    {
        if (shield != null)
            shield.SetActive(active);
    }

    public void KillAllEnemies()
    {
        foreach (GameObject enemy in currentEnemies)
        {
            if (enemy != null)
                Destroy(enemy);
        }
        // The list is cleared even for entries that were already gone.
        currentEnemies.Clear();
    }

    public bool AllEnemiesDefeated()
    {
        // Destroyed enemies compare equal to null in Unity, so they are pruned before counting.
        currentEnemies.RemoveAll(e => e == null);
        return currentEnemies.Count == 0;
    }

    public Transform GetRandomRunPoint()
    {
        // Falls back to the boss's own transform when no run points are set.
        if (runPoints.Length == 0)
            return transform;

        return runPoints[Random.Range(0, runPoints.Length)];
    }

    /// <summary>
    /// Looks 1.5 units straight ahead on wallLayer. Trigger colliders do not count as walls.
    /// </summary>
    public bool CheckWallCollision()
    {
        Vector3 dir = transform.forward;
        float dist = 1.5f;

        if (Physics.Raycast(transform.position, dir, out RaycastHit hit, dist, wallLayer))
        {
            if (hit.collider != null && !hit.collider.isTrigger)
            {
                return true;
            }
        }
        return false;
    }

    //Awake
    void StartBossFight()
    {
        Debug.Log("😴 Boss acordou!");
        GameObject.FindFirstObjectByType<BossHealthManager>().FadeIn(duration: 1f);
        isAwakened = true;

        // ----- Ativa barreira de entrar para o boss
        if (barreiraDeEntrada != null)
        {
            barreiraDeEntrada.SetActive(true);
        }

        // Começa luta
        currentPhase = BossPhase.Phase1;
        // The boss is shielded for the loading delay, and DelayedPhaseStart then activates Phase1.
        SetInvulnerable(true); // ⚠️ deixa invulnerável durante delayed start

        StartCoroutine(DelayedPhaseStart()); // ação extra após delay
    }

}
