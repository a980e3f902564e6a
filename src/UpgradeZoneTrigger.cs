/*
 * Opens and closes the upgrade canvas as a Player-tagged collider enters and leaves this trigger.
 * It calls SetUpgradeZone on that collider's own UpgradeSystem, and ignores colliders that have
 * none.
 */
using UnityEngine;

public class UpgradeZoneTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            UpgradeSystem system = other.GetComponent<UpgradeSystem>();
            if (system != null)
            {
                system.SetUpgradeZone(true);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            UpgradeSystem system = other.GetComponent<UpgradeSystem>();
            if (system != null)
            {
                system.SetUpgradeZone(false);
            }
        }
    }
}
