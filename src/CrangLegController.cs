using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[Serializable]
public class Leg //Represents a crang leg
{
    public string name;
    public Transform ikTarget; //Main target for IK we must drag 
    public Transform raycastOrigin; //Starting point for raycast ( Where we want to us start the leg moving. A transform)
    public Transform hint; // Hint for an IK solver( Hint for how we want to start the leg movement)
    [HideInInspector] public Vector3 oldPosition, newPosition; //previous and next positions of where the leg should be moving
    [HideInInspector] public float lerp; //Used as a '0-1' value of how close to new position
    [HideInInspector] public bool isMoving;
    public float stepOffset = 0.1f;
    
}

public class CrangLegController : MonoBehaviour //Controller to move legs of a Crang
{
    public LayerMask groundLayer;
    [Header("🧠 Movement Tracking")]
    public NavMeshAgent agent;
    [Header("🦀 Legs")]
    public List<Leg> legs = new List<Leg>();
    public float stepDistance = 1.5f;
    public float stepHeight = 0.5f;
    public float stepSpeed = 5;
    public float minimumMoveSpeed = 0.1f;

    /*Called once when the script starts.
    We use it to initialize leg positions and make them properly "grounded" to the map.*/
    void Start()
    {
        foreach (var leg in legs)
        {
            RaycastHit hit;

            // A leg with no ground within 5 units below its origin keeps its default positions
            // until a later step finds ground.
            if (Physics.Raycast(leg.raycastOrigin.position, Vector3.down, out hit, 5f, groundLayer))
            {
                leg.oldPosition = hit.point;
                leg.newPosition = hit.point;
                leg.ikTarget.position = hit.point;
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        ManageLegs();
    }

    void ManageLegs()
    {
        // Legs start no step while the agent is slower than minimumMoveSpeed, so an idle crang
        // does not shuffle; a step already under way still finishes its arc below.
        bool canStep = agent != null && agent.velocity.magnitude >= minimumMoveSpeed;

        foreach (var leg in legs)
        {
            if (canStep && !leg.isMoving)
            {
                RaycastHit hit;

                if (Physics.Raycast(leg.raycastOrigin.position, Vector3.down, out hit, 5f, groundLayer))
                {
                    // Distance is measured from the leg's last planted target, not from its
                    // current animated position.
                    if (Vector3.Distance(leg.newPosition, hit.point) > stepDistance)
                    {
                        // The foot lands on the ground; the arc below gives the lift.
                        StartCoroutine(MoveLeg(leg, hit.point));
                        // Only one step starts per frame, which staggers the legs instead of
                        // lifting them all together.
                        break; // max 1 legs moving per frame
                    }
                }
            }
        }

        foreach (var leg in legs)
        {
            // This is a quadratic Bezier through a midpoint raised by stepHeight. With lerp 0.5,
            // old (0,0,0), new (2,0,0) and stepHeight 0.5, the midpoint is (1,0.5,0) and the
            // target is (1,0.25,0).
            Vector3 midpoint = (leg.oldPosition + leg.newPosition) / 2f + Vector3.up * stepHeight;
            Vector3 from = Vector3.Lerp(leg.oldPosition, midpoint, leg.lerp);
            Vector3 to = Vector3.Lerp(midpoint, leg.newPosition, leg.lerp);
            
            leg.ikTarget.position = Vector3.Lerp(from, to, leg.lerp);
        }
    }

    IEnumerator MoveLeg(Leg leg, Vector3 targetPosition)
    {
        leg.isMoving = true;
        // The step starts from the current IK position so that a leg interrupted mid-arc does not
        // snap.
        leg.oldPosition = leg.ikTarget.position;
        leg.newPosition = targetPosition;
        leg.lerp = 0;

        // lerp stays at 0 during this delay, so the foot holds at oldPosition before it begins the
        // arc.
        yield return new WaitForSeconds(leg.stepOffset);

        while (leg.lerp < 1)
        {
            leg.lerp += Time.deltaTime * stepSpeed;
            yield return null;
        }

        // lerp is clamped so the foot lands exactly on newPosition, even though the loop
        // overshoots 1.
        leg.lerp = 1;
        leg.isMoving = false;
    }

}
