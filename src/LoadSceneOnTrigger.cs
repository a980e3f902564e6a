/*
 * Start moves the tagged player to this exit's point when Player_Manager's LastExitID equals
 * exitID, which pairs exits across scenes by ID. isWalkingToTarget drives the sequence: entering
 * the trigger sets it, and Update then steers the player's CharacterController toward targetPoint
 * on the ground plane. On arrival the flag is cleared and the coroutine loads the scene after a
 * short wait.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Scene exit: on contact, player control is turned off, the player is walked to targetPoint, the
/// exit ID is saved and the next scene is loaded with player control turned back on.
/// </summary>
public class LoadSceneOnTrigger : MonoBehaviour
{
    [Header("Scene Config")]
    [Tooltip("Nome da cena que será carregada ao entrar no trigger")]
    [SerializeField] private string sceneToLoad;

    [Header("Exit Point Config")]
    [Tooltip("Prefab do ponto de saída que será instanciado para o player caminhar")]
    [SerializeField] private Transform exitPointPrefab;
    [Tooltip("ID do ponto de saída, salvo no Player_Manager")]
    [SerializeField] private int exitID;

    [Header("Transition Settings")]
    [SerializeField] private Transform targetPoint;

    [SerializeField] float moveSpeed = 3f;
    [SerializeField] float stopDistance = 0.1f;
    bool isWalkingToTarget = false;
    public GameObject player;
    Player_Movement playerMovement;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");

        if (exitID == Player_Manager.instance.LastExitID)
        {
            // Only the position of exitPointPrefab's transform is used; nothing is instantiated.
            player.transform.position = exitPointPrefab.transform.position;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The flag stops a second entry from restarting the walk while one is under way.
        if (other.CompareTag("Player") && !isWalkingToTarget)
        {
            if (!string.IsNullOrEmpty(sceneToLoad) && targetPoint != null)
            {
                player = other.gameObject;
                playerMovement = player.GetComponent<Player_Movement>();

                if (playerMovement != null)
                    playerMovement.enabled = false;

                isWalkingToTarget = true;

                // The ID is saved before the walk starts, so after loading, the exit with the same
                // exitID moves the player to its point in Start.
                Player_Manager.instance.LastExitID = exitID;

                Debug.Log("Trigger ativado. Caminhando até o ponto final...");
            }
            else
            {
                Debug.LogWarning("Cena ou targetPoint não atribuídos.");
            }
        }
    }

    void Update()
    {
        if (isWalkingToTarget && player != null && targetPoint != null)
        {
            Vector3 direction = (targetPoint.position - player.transform.position);
            // Height is ignored, so a targetPoint above or below the player counts as reached once
            // it is within stopDistance horizontally.
            direction.y = 0f;

            if (direction.magnitude > stopDistance)
            {
                Vector3 move = direction.normalized * moveSpeed * Time.deltaTime;

                // The player moves only through CharacterController.Move. A player without one
                // never moves, so the walk never reaches its end.
                CharacterController controller = player.GetComponent<CharacterController>();
                if (controller != null)
                    controller.Move(move);
            }
            else
            {
                Debug.Log("Chegou no ponto. Carregando cena...");
                // The flag is cleared before the coroutine starts so that Update does not start it
                // again on later frames.
                isWalkingToTarget = false;
                StartCoroutine(LoadSceneAfterDelay());
            }
        }
    }

    private IEnumerator LoadSceneAfterDelay()
    {
        yield return new WaitForSeconds(0.05f);

        // The player is kept across scenes, so it walks on in the next one.
        if (playerMovement != null)
            playerMovement.enabled = true;
        SceneManager.LoadScene(sceneToLoad);
    }
}
