/*
 * Spins two detail transforms about world up in opposite directions at rotationSpeed degrees per
 * second. At the default of 30, one full turn takes 12 seconds.
 */
using UnityEngine;

public class ShieldDetailRotator : MonoBehaviour
{
    [Header("Referências dos detalhes")]
    public Transform detail1;
    public Transform detail2;

    [Header("Configuração de rotação")]
    public float rotationSpeed = 30f;

    void Update()
    {
        if (detail1 != null)
            detail1.Rotate(Vector3.up, rotationSpeed * Time.deltaTime, Space.World);

        if (detail2 != null)
            detail2.Rotate(Vector3.up, -rotationSpeed * Time.deltaTime, Space.World);
    }
}
