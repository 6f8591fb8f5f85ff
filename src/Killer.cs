/*
 * Drives a NavMeshAgent toward a target assigned through the public property; each fixed step
 * re-aims at the target's current position, and within _killDistance of a killable, standing
 * target it freezes and downs it, then clears target so chasing stops until another is set.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class Killer : MonoBehaviour
{
    #region Components
    [Header("Killer Configurations")]
    [SerializeField]
    private float _killDistance = 0.5f;

    private NavMeshAgent _agent;
    #endregion

    #region Properties
    public Character target { get; set; }
    #endregion

    #region Unity Methods
    private void Awake()
    {
        _agent = GetComponent<NavMeshAgent>();
    }

    // Chases the target and, on reaching it, downs it if it can be killed.
    private void FixedUpdate()
    {
        if (target == null) return;

        _agent.SetDestination(target.transform.position);
        if (Vector3.Distance(transform.position, target.transform.position) <= _killDistance && target.isKillable && !target.isDown)
        {
            target.isFrozen = true;
            target.Down();
            target = null;
        }
    }
    #endregion
}
