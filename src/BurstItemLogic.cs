using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class BurstItemLogic : MonoBehaviour, IPointerEnterHandler
{
    public CutsceneManager manager;
    public Vector2 spawnPoint; // Posição central dentro do BurstSpawnArea
    private bool returning = false;
    private Image lightImage;

    void Start()
    {
        // Procura o objeto que tem a Image (luz) como filho
        lightImage = GetComponentInChildren<Image>();
        if (lightImage != null)
        {
            lightImage.enabled = true; // A luz nasce visível
        }
        // Corrige a posição de spawn para ser o local exato do BurstSpawnArea (centro)
        spawnPoint = manager.burstSpawnArea.GetComponent<RectTransform>().anchoredPosition;
        GetComponent<RectTransform>().anchoredPosition = spawnPoint;

        // Saída do item para uma posição aleatória dentro da área
        StartCoroutine(DisperseToRandomPoint());
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        
        // Ao tocar no item, ele volta suavemente para o ponto de origem
        if (lightImage != null)
        {
            lightImage.enabled = true;
        }        
        // The guard keeps hover events from starting a second return, so each item is counted
        // once.
        if (!returning)
        {
            StartCoroutine(ReturnToSpawn());
        }
    }

    IEnumerator DisperseToRandomPoint()
    {
        RectTransform rt = GetComponent<RectTransform>();
        float range = 20f; // Pequena variação aleatória

        // Faz cada item expandir pela tela a partir do spawn central
        float x_min = -500f;
        float x_max = 500f;
        float y_min = -700f;
        float y_max = 200f;

        // Pequeno offset individual para evitar bug de todos os itens irem pro mesmo ponto
        Vector2 offset = new Vector2(Random.Range(-range, range), Random.Range(-range, range));
        // The target lies up to 500 to either side and 700 below or 200 above the spawn point,
        // plus up to 20 of jitter.
        Vector2 targetPoint = spawnPoint + new Vector2(Random.Range(x_min, x_max), Random.Range(y_min, y_max)) + offset;

        float t = 0f;
        float duration = 0.8f;
        Vector2 start = rt.anchoredPosition;

        while (t < duration)
        {
            rt.anchoredPosition = Vector2.Lerp(start, targetPoint, t / duration);
            t += Time.deltaTime;
            yield return null;
        }

        rt.anchoredPosition = targetPoint;
    }

    IEnumerator ReturnToSpawn()
    {
        returning = true;
        RectTransform rt = GetComponent<RectTransform>();

        // Stops within 10 units of the spawn point instead of reaching it exactly.
        while (Vector2.Distance(rt.anchoredPosition, spawnPoint) > 10f)
        {
            rt.anchoredPosition = Vector2.MoveTowards(rt.anchoredPosition, spawnPoint, manager.returnSpeed * Time.deltaTime);
            yield return null;
        }

        // The item reports itself only on arrival, so Frame2 advances after every item has flown
        // back.
        manager.NotifyBurstItemClicked();
        Destroy(gameObject);
    }
}
