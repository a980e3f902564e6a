/*
 * Scene marker whose ID Player_Movement matches against the last exit ID.
 */
using UnityEngine;

public class SpawPoint : MonoBehaviour
{
    public int ID;
}
