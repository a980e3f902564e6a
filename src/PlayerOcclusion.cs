/*
 * Each frame casts a ray from this object to the player and swaps every material slot of obstacle
 * renderers in the way for transparentMaterial. Once a renderer is no longer hit, its saved array
 * is put back. A renderer sits in originalMaterials exactly while it is shown see-through.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerOcclusion : MonoBehaviour
{
    public Transform player;
    public LayerMask obstacleMask;
    public Material transparentMaterial;
    
    private Dictionary<Renderer, Material[]> originalMaterials = new Dictionary<Renderer, Material[]>();

    void Start()
    {
        // The player kept from an earlier scene, not the scene's own copy that destroys itself.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        Vector3 dir = (player.position - transform.position);
        float distance = dir.magnitude;
        // Only colliders on obstacleMask layers count, and the ray stops at the player's distance.
        RaycastHit[] hits = Physics.RaycastAll(transform.position, dir, distance, obstacleMask);

        HashSet<Renderer> hitRenderers = new HashSet<Renderer>();

        foreach (var hit in hits)
        {
            // The renderer has to sit on the same GameObject as the hit collider.
            Renderer r = hit.collider.GetComponent<Renderer>();
            if (r != null)
            {
                hitRenderers.Add(r);
                // Saving only on the first hit keeps the transparent array from being stored as
                // the original on later frames.
                if (!originalMaterials.ContainsKey(r))
                {
                    originalMaterials[r] = r.materials;
                    Material[] newMaterials = new Material[r.materials.Length];
                    for (int i = 0; i < newMaterials.Length; i++)
                    {
                        newMaterials[i] = transparentMaterial;
                    }
                    r.materials = newMaterials;
                }
            }
        }

        // Renderers to restore are gathered first because removing keys while enumerating the
        // dictionary would throw.
        List<Renderer> toUnhide = new List<Renderer>();
        foreach (var kv in originalMaterials)
        {
            if (!hitRenderers.Contains(kv.Key))
            {
                toUnhide.Add(kv.Key);
            }
        }
        foreach (var r in toUnhide)
        {
            // A destroyed renderer compares equal to null, so it gets no assignment, but its entry
            // is still removed.
            if (r != null)
            {
                r.materials = originalMaterials[r];
            }
            originalMaterials.Remove(r);
        }
    }
}
