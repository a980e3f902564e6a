/*
 * Runs a five-stage UI cutscene in which each stage is a frame object with a matching CanvasGroup,
 * and each stage has its own coroutine. A stage coroutine waits on counters or flags that the
 * public click handlers set, then calls AdvanceFrame. Start shows only frame 0 and starts Frame1.
 * AdvanceFrame moves currentFrame forward, fades in the next frame and starts the coroutine for
 * that index. Once the frames run out, it reveals the continue button, which loads the next scene.
 * Burst items spawned here report back through NotifyBurstItemClicked, which Frame2 counts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


public class CutsceneManager : MonoBehaviour
{
    
    /// <summary>
    /// Parallel to frameFades: frameFades[i] is the CanvasGroup faded for frames[i], so frameFades
    /// needs at least as many entries as frames or Start and FadeInFrame index past its end.
    /// </summary>
    public GameObject[] frames;
    public CanvasGroup[] frameFades;
    public Button continueButton;
    public GameObject bushButton;
    public GameObject flowerButton;
    /// <summary>
    /// Number of OnBushClick calls Frame1 waits for before it ends the first stage.
    /// </summary>
    public int requiredBushClicks = 5;

    /// <summary>
    /// Leaves the next bush click will spawn; it grows by 2 after every click, so successive clicks
    /// spawn 1, 3, 5, 7 leaves.
    /// </summary>
    private int leavesToSpawn = 1;
    
    private int currentFrame = 0;
    private bool bushClicked = false;
    private bool flowerOpened = false;
    private bool secondFlowerClick = false;
    private bool handReachedPole = false;
    private bool moonClicked = false;
    private bool orbCreated = false;
    private bool orbBroken = false;
    private bool centerClicked = false;
    private int orbClickCount = 0;
     
    private int bushClickCount = 0;
    
    public static CutsceneManager Instance { get; private set; }

    public float shakeDuration = 0.3f;
    public float shakeMagnitude = 15f;
    public float returnSpeed = 500f;
    public GameObject[] leafPrefabs;
    public Transform leafSpawnPoint;
    public Animator leafAnimator;
    public Animator flowerAnimator;
    public Canvas canvas;

    public GameObject[] burstVariants;
    public Transform burstSpawnArea;
    /// <summary>
    /// Copied into totalBurstItems by SpawnFlowerBurstObjects; Frame2 waits for that total to be
    /// above zero, so a count of 0 keeps the second stage from ending.
    /// </summary>
    public int burstObjectCount;
    private int totalBurstItems = 0;
    private int clickedBurstItems = 0;

    public Slider sceneSlider;
    private bool isSliderActive;
    public float sliderDecreaseSpeed = 0.3f;

    public Button moonButton;
    public Button orbButton;
    public Button Frame5_Button;

    private bool moonPressed;
    private bool orbPressed;

    public Animator animFrame4Controller;
    public Animator animFrame5Controller;

    public Slider frame4Slider;
    private bool sliderDone = false;

    /// <summary>
    /// When a second manager wakes while another is registered, the newcomer destroys its own
    /// GameObject and the first stays as Instance.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    void Start()
    {
        continueButton.gameObject.SetActive(false);

        // Only frame 0 starts active and opaque; every other frame is hidden with alpha 0 so
        // FadeInFrame can later fade it from 0 to 1.
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i].SetActive(i == 0);
            frameFades[i].alpha = (i == 0) ? 1 : 0; // primeiro visível, outros invisíveis
        }
        StartCoroutine(Frame1());
    }
    /// <summary>
    /// While isSliderActive is set, drains sceneSlider at sliderDecreaseSpeed per second; at 0.3 a
    /// full slider empties in about 3.3 seconds.
    /// </summary>
    void Update()
    {
        if (isSliderActive && sceneSlider.value > 0)
        {
            sceneSlider.value -= Time.deltaTime * sliderDecreaseSpeed;
        }
    }
    /// <summary>
    /// Called at the end of each stage coroutine. Only indices 1 to 4 start a stage coroutine; a
    /// frame at a higher index fades in, but nothing calls AdvanceFrame from it.
    /// </summary>
    void AdvanceFrame()
    {
        if (currentFrame == 0 && bushButton != null)
        {
            Destroy(bushButton);
        }
        currentFrame++;

        if (currentFrame < frames.Length)
        {
            StartCoroutine(FadeInFrame(currentFrame));

            switch (currentFrame)
            {
                case 1:
                    StartCoroutine(Frame2());
                    break;
                case 2:
                    StartCoroutine(Frame3());
                    break;
                case 3:
                    StartCoroutine(Frame4());
                    break;
                case 4:
                    StartCoroutine(Frame5());
                    break;
            }
        }
        else
        {
            // Reached once currentFrame passes the last frame; this button is the only path to
            // ContinueToScene.
            continueButton.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// t counts seconds and Mathf.Lerp clamps t, so alpha reaches 1 after about one second. The
    /// previous frame is left active underneath.
    /// </summary>
    IEnumerator FadeInFrame(int index)
    {
        frames[index].SetActive(true);
        CanvasGroup cg = frameFades[index];
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime;
            cg.alpha = Mathf.Lerp(0f, 1f, t);
            yield return null;
        }
    }
    IEnumerator ShakeFrame()
    {
        // The rect is read once, so the frame being shaken is still restored even if AdvanceFrame
        // changes currentFrame mid-shake.
        RectTransform frameRect = frames[currentFrame].GetComponent<RectTransform>();
        // Each shake takes its own last offset back off, so the frame always returns to rest after
        // the random jitter, even when a second click shakes it while this one runs.
        Vector2 lastOffset = Vector2.zero;

        float elapsed = 0f;

        while (elapsed < shakeDuration)
        {
            float offsetX = Random.Range(-1f, 1f) * shakeMagnitude;
            float offsetY = Random.Range(-1f, 1f) * shakeMagnitude;
            Vector2 offset = new Vector2(offsetX, offsetY);
            // Worked case: offsets (5,-3) then (-2,4) move the frame by (5,-3), then by (-7,7),
            // and the final subtraction of (-2,4) puts it back where it began.
            frameRect.anchoredPosition += offset - lastOffset;
            lastOffset = offset;
            elapsed += Time.deltaTime;
            yield return null;
        }

        frameRect.anchoredPosition -= lastOffset;
    }
    /// <summary>
    /// Waits, then fades only the alpha from 1 to 0 while keeping the original RGB. A leaf without
    /// an Image is destroyed right after the delay. With OnBushClick's arguments of 1 and 2, each
    /// leaf lasts about 3 seconds.
    /// </summary>
    IEnumerator FadeAndDestroyLeaf(GameObject leaf, float delay, float fadeDuration)
    {
        yield return new WaitForSeconds(delay);

        Image img = leaf.GetComponent<Image>();
        if (img != null)
        {
            Color originalColor = img.color;
            float t = 0f;
            while (t < fadeDuration)
            {
                t += Time.deltaTime;
                float a = Mathf.Lerp(1f, 0f, t / fadeDuration);
                img.color = new Color(originalColor.r, originalColor.g, originalColor.b, a);
                yield return null;
            }
        }

        Destroy(leaf);
    }
    /// <summary>
    /// Per-frame steps of sin(time)*swayAmount*dt move the leaf between its start and
    /// 2*swayAmount/swaySpeed to the right. With amount 10 and speed 2, it swings from 0 to 10
    /// units with a period near 3.1 seconds. The loop ends once the leaf is destroyed.
    /// </summary>
    IEnumerator SwayLeaf(Transform leaf)
    {
        float swaySpeed = Random.Range(1f, 2f);
        float swayAmount = Random.Range(5f, 15f);
        float time = 0f;

        while (leaf != null)
        {
            time += Time.deltaTime * swaySpeed;
            float xOffset = Mathf.Sin(time) * swayAmount;
            leaf.localPosition += new Vector3(xOffset * Time.deltaTime, 0, 0);
            yield return null;
        }
    }
    /// <summary>
    /// First stage: after enough bush clicks it removes the bush, plays the leaf animation and
    /// waits 1.5 seconds before advancing.
    /// </summary>
    IEnumerator Frame1()
    {
        yield return new WaitUntil(() => bushClickCount >= requiredBushClicks);

        // Destrói os arbustos
        if (bushButton != null)
        {
            Destroy(bushButton);
        }

        PlayLeafAnimation();

        // Aguarda um tempo antes de avançar
        yield return new WaitForSeconds(1.5f);

        AdvanceFrame();
    }
    IEnumerator Frame2()
    {
        yield return new WaitUntil(() => flowerOpened == true);

        // Without this wait, 0 >= 0 on the next line would pass before any burst item had been
        // spawned.
        yield return new WaitUntil(() => totalBurstItems > 0);
        yield return new WaitUntil(() => clickedBurstItems >= totalBurstItems);

        AdvanceFrame();
    }
    /// <summary>
    /// Third stage: the slider starts at 1, drops on its own to 0.3 over one second, then becomes
    /// draggable. The stage ends when the player pulls it to 0.01 or below, which snaps it to 0.
    /// </summary>
    IEnumerator Frame3()
    {
        
        sceneSlider.gameObject.SetActive(true);
        sceneSlider.interactable = false;

        sceneSlider.value = 1f;
        float duration = 1f;
        float elapsed = 0f;

        float startValue = 1f;
        float endValue = 0.3f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;
            sceneSlider.value = Mathf.Lerp(startValue, endValue, t);
            yield return null;
        }
        sceneSlider.value = endValue;
        sceneSlider.interactable = true;

        yield return new WaitUntil(() => sceneSlider.value <= 0.01f);
        sceneSlider.value = 0f;
        sceneSlider.interactable = false;

        AdvanceFrame();
    }
    /// <summary>
    /// Fourth stage: a moon click fills the slider, Play1 runs, and the orb becomes clickable. An
    /// orb click then runs Play2, and the slider empties before the cutscene advances.
    /// </summary>
    IEnumerator Frame4()
    {
        moonPressed = false;
        orbPressed = false;

        frame4Slider.value = 0f;

        frame4Slider.interactable = false;
        frame4Slider.gameObject.SetActive(true);
        orbButton.gameObject.SetActive(false);

        // Registra a seleção da lua
        moonButton.onClick.AddListener(OnMoonPressed);

        // Espera lua ser selecionada
        yield return new WaitUntil(() => moonPressed);

        // Preenche o slider até 100%
        yield return StartCoroutine(SliderLerp(frame4Slider, 0f, 1f, 0.5f));

        // SliderLerp ends by setting the value to exactly 1, so this check passes straight away
        // unless something else lowers the slider.
        yield return new WaitUntil(() => frame4Slider.value >= 0.9f);

        // Ativa botão do orb
        orbButton.gameObject.SetActive(true);
        orbButton.interactable = false;

        // Inicia animação parte 1
        animFrame4Controller.SetTrigger("Play1");

        // Espera animação terminar
        yield return null; // frame delay para garantir troca de estado
        // Yields before each read so the trigger has switched states. It waits until layer 0 has
        // played its state once through (normalizedTime 1) and is not mid-transition.
        AnimatorStateInfo state;
        do
        {
            yield return null;
            state = animFrame4Controller.GetCurrentAnimatorStateInfo(0);
        } while (state.normalizedTime < 1f || animFrame4Controller.IsInTransition(0));

        // Libera botão para clique
        orbButton.interactable = true;
        orbButton.onClick.AddListener(OnOrbPressed);

        // Espera jogador apertar orb
        yield return new WaitUntil(() => orbPressed);

        // Inicia animação parte 2
        animFrame4Controller.SetTrigger("Play2");

        // Espera terminar
        AnimatorStateInfo state2;
        do
        {
            yield return null;
            state2 = animFrame4Controller.GetCurrentAnimatorStateInfo(0);
        } while (state2.normalizedTime < 1f || animFrame4Controller.IsInTransition(0));

        // Desativa botão do orb
        orbButton.gameObject.SetActive(false);

        // Faz o slider descer a 0
        yield return StartCoroutine(SliderLerp(frame4Slider, 1f, 0f, 0.5f));
        // Desativa o slider
        frame4Slider.interactable = false;
        frame4Slider.gameObject.SetActive(false);

        AdvanceFrame();
    }
    IEnumerator Frame5()
    {
        bool buttonClicked = false;

        // The lambda captures the local flag, so each run of Frame5 waits on its own click.
        Frame5_Button.onClick.AddListener(() =>
        {
            buttonClicked = true;
        });

        // Espera botão ser clicado
        yield return new WaitUntil(() => buttonClicked == true);

        // Remove os listeners do botão
        Frame5_Button.onClick.RemoveAllListeners();

        // Inicia animação
        animFrame5Controller.SetTrigger("Play");

        // Espera animação terminar
        yield return null; // frame delay para garantir troca de estado
        // Same end-of-animation test as Frame4: layer 0 must have reached normalizedTime 1 and not
        // be transitioning.
        yield return new WaitUntil(() =>
            animFrame5Controller.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f &&
            !animFrame5Controller.IsInTransition(0)
        );

        AdvanceFrame();
    }
   
    /// <summary>
    /// Wired to the bush button. Each call counts toward requiredBushClicks, starts its own shake
    /// and spawns leavesToSpawn leaves.
    /// </summary>
    public void OnBushClick()
    {
        bushClickCount++;
        StartCoroutine(ShakeFrame());
        for (int i = 0; i < leavesToSpawn; i++)
        {

            // 🔹 Spawna uma folha aleatória
            GameObject leafPrefab = leafPrefabs[Random.Range(0, leafPrefabs.Length)];
            // Spawning under leafSpawnPoint and then moving to the canvas keeps the world
            // position, so the leaf starts at the spawn point but no longer follows it.
            GameObject leaf = Instantiate(leafPrefab, leafSpawnPoint.transform);
            leaf.GetComponent<RectTransform>().SetParent(canvas.transform);
            // Scatters each leaf up to 30 world units in x and y around the spawn point.
            leaf.transform.position += new Vector3(Random.Range(-30f, 30f), Random.Range(-30f, 30f), 0);

            // Inclina um pouco a folha para realismo
            leaf.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-180f, 180f));

            // Adiciona um movimento de balanço lateral
            StartCoroutine(SwayLeaf(leaf.transform));

           // 🔹 Faz a folha sumir depois de 1 segundo com fade suave
           StartCoroutine(FadeAndDestroyLeaf(leaf, 1f, 2f));
        }
        leavesToSpawn += 2;
    }
    /// <summary>
    /// Resets both burst counters, then places each item at a random point within ±300 by ±200 of
    /// the spawn area. BurstItemLogic.Start later resets spawnPoint and position to the area's own
    /// anchored position and disperses from there.
    /// </summary>
    public void SpawnFlowerBurstObjects()
    {
        Debug.Log("Instanciando " + burstObjectCount + " burst items.");
        totalBurstItems = burstObjectCount;
        clickedBurstItems = 0;

        for (int i = 0; i < burstObjectCount; i++)
        {
            GameObject prefab = burstVariants[Random.Range(0, burstVariants.Length)];
            GameObject obj = Instantiate(prefab, burstSpawnArea);
            RectTransform rt = obj.GetComponent<RectTransform>();

            Vector2 startPos = new Vector2(Random.Range(-300f, 300f), Random.Range(-200f, 200f));
            rt.anchoredPosition = startPos;

            BurstItemLogic logic = obj.GetComponent<BurstItemLogic>();
            if (logic != null)
            {
                logic.manager = this;
                logic.spawnPoint = rt.anchoredPosition;
            }
        }
    }
    /// <summary>
    /// Each BurstItemLogic calls this once it has returned to its spawn point, just before it
    /// destroys itself.
    /// </summary>
    public void NotifyBurstItemClicked()
    {
        clickedBurstItems++;
    }
    /// <summary>
    /// Releases Frame2's first wait. Destroying the button stops the animation trigger from firing
    /// twice.
    /// </summary>
    public void OnFlowerClick()
    {
        flowerOpened = true;
        flowerAnimator.SetTrigger("Play");
        Destroy(flowerButton);
    }
    public void OnHandReachedPole()
    {
        handReachedPole = true;
    }
    public void OnMoonClick()
    {
        moonClicked = true;
    }
    public void OnOrbCreated()
    {
        orbCreated = true;
    }
    public void OnOrbClick()
    {
        orbClickCount++;
        if (orbClickCount >= 3) // precisa clicar 3 vezes
        {
            orbBroken = true; // sinaliza que o orb foi completamente quebrado
        }
    }
    public void OnCenterClick()
    {
        centerClicked = true;
    }
    void PlayLeafAnimation()
    {
        leafAnimator.SetTrigger("Play");
    }
    public void TriggerSliderDown()
    {
        StartCoroutine(SliderDownThenEnd());
    }
    IEnumerator SliderDownThenEnd()
    {
        // Animates sceneSlider down, then hides it.
        yield return StartCoroutine(SliderLerp(sceneSlider, 1f, 0f, 0.5f));
        sceneSlider.interactable = false;
        sceneSlider.gameObject.SetActive(false);
        sliderDone = true;
    }
    /// <summary>
    /// Moves the slider linearly and then sets it to exactly `to`. A duration of 0 skips the loop
    /// and jumps straight to the end value.
    /// </summary>
    IEnumerator SliderLerp(Slider slider, float from, float to, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;
            slider.value = Mathf.Lerp(from, to, t);
            yield return null;
        }
        slider.value = to;
    }
    /// <summary>
    /// The listener removes itself, so later moon clicks do nothing and a repeat of Frame4 does not
    /// stack handlers.
    /// </summary>
    void OnMoonPressed()
    {
        moonPressed = true;
        moonButton.onClick.RemoveListener(OnMoonPressed);
    }
    void OnOrbPressed()
    {
        orbPressed = true;
        orbButton.onClick.RemoveListener(OnOrbPressed);
    }
    /// <summary>
    /// LoadScene by name needs a scene called "Tribe" in the build's scene list.
    /// </summary>
    public void ContinueToScene()
    {
        SceneManager.LoadScene("Tribe");
    }
}
