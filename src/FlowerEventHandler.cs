/*
 * A public callback that asks the CutsceneManager singleton to spawn the flower burst objects.
 */
using UnityEngine;

public class FlowerEventHandler : MonoBehaviour
{
    public void OnFlowerBloomFinished()
    {
        CutsceneManager.Instance.SpawnFlowerBurstObjects();
        Debug.Log("Flor terminou de desabrochar. Criando burst objects...");
    }
}
