using UnityEngine;

/// <summary>
/// Moves the respawn points forward the first time any character reaches this point.
/// </summary>
public class CheckPoint : MonoBehaviour
{
    // Spawn transforms to be used when the players reach this check point
    [SerializeField]
    private Transform[] spawnTransforms;

    // Is true if this checkpoint has been reached already. Use by trigger plane
    private bool visited;

    // Check whether this checkpoint is part of the starting gameplay section, does not need to activate CheckPoint on start.
    [SerializeField]
    private bool isStartPoint;

    private Collider checkPointCollider;

    private void Awake()
    {
        checkPointCollider = GetComponent<Collider>();
    }

    /// <summary>
    /// Start points register at Start, so a spawn set exists before anyone touches a trigger.
    /// </summary>
    private void Start()
    {
        if (isStartPoint)
        {
            // Mark check point as visited and properly move spawn points for the characters
            MarkCheckPointAsVisited();
            GameManager.SetNewSpawnPoints(spawnTransforms);
        }
    }

    protected void MarkCheckPointAsVisited()
    {
        visited = true;
        // The collider is turned off as well, so later characters raise no more trigger events
        // here.
        checkPointCollider.enabled = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Check if visitor is a character and, if so, if the check point has already been reached
        if (!visited && other.GetComponentsInParent<Character>().Length > 0)
        {
            // Mark check point as visited and properly move spawn points for the characters
            MarkCheckPointAsVisited();
            GameManager.SetNewSpawnPoints(spawnTransforms);
        }
    }
}
