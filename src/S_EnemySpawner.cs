using UnityEngine;

public class S_EnemySpawner : MonoBehaviour
{
    [Header("Enemy Settings")]
    [SerializeField] private GameObject enemyPrefab;
    /// <summary>
    /// Spawning stops once this many spawned enemies are still alive.
    /// </summary>
    [SerializeField] private int maxEnemiesAlive = 10;

    [Header("Spawn Timing")]
    [SerializeField] private float minSpawnInterval = 2f;
    [SerializeField] private float maxSpawnInterval = 5f;
    /// <summary>
    /// Checked against Random.value, so 0.7 spawns on about 70% of intervals and 1 on every
    /// interval.
    /// </summary>
    [SerializeField] private float spawnChance = 0.7f; // 70% chance to spawn on each interval

    [Header("Spawn Area")]
    [SerializeField] private float minSpawnDistanceFromPlayer = 8f;
    [SerializeField] private float maxSpawnDistanceFromPlayer = 25f;
    [SerializeField] private bool spawnOffScreen = true;
    [SerializeField] private LayerMask groundLayer;

    // Runtime variables
    private Transform playerTransform;
    private Camera mainCamera;

    private System.Collections.Generic.List<GameObject> spawnedEnemies = new System.Collections.Generic.List<GameObject>();

    private void Start()
    {
        // Find player reference
        playerTransform = GameObject.FindGameObjectWithTag("Player")?.transform;
        if (playerTransform == null)
        {
            Debug.LogError("Player not found! Make sure your player has the 'Player' tag.");
            // Without a player or camera the spawner disables itself and never starts its cycles.
            enabled = false;
            return;
        }

        mainCamera = Camera.main;
        if (mainCamera == null)
        {
            Debug.LogError("Main camera not found!");
            enabled = false;
            return;
        }

        // Start spawn cycle
        StartCoroutine(SpawnCycle());

        // Start cleanup cycle
        StartCoroutine(CleanupDeadEnemies());
    }

    private System.Collections.IEnumerator SpawnCycle()
    {
        while (true)
        {
            // Wait for random time within range
            float waitTime = Random.Range(minSpawnInterval, maxSpawnInterval);
            yield return new WaitForSeconds(waitTime);

            // Random chance to attempt spawning
            if (Random.value <= spawnChance)
            {
                TrySpawnEnemy();
            }
        }
    }

    private void TrySpawnEnemy()
    {
        // Check enemy count
        CleanupNullReferences();
        if (spawnedEnemies.Count >= maxEnemiesAlive)
            return;

        // Find spawn point
        Vector3? spawnPosition = FindValidSpawnPosition();

        if (spawnPosition == null)
        {
            float distance = Random.Range(minSpawnDistanceFromPlayer, maxSpawnDistanceFromPlayer);
            // With no valid position found, the spawn point is a random point on a sphere of the
            // chosen radius, which may be on screen.
            spawnPosition = playerTransform.position + distance * Random.insideUnitSphere.normalized;
        }

        // Spawn the enemy
        GameObject newEnemy = Instantiate(enemyPrefab, spawnPosition.Value, Quaternion.identity, transform);
        spawnedEnemies.Add(newEnemy);
    }

    private Vector3? FindValidSpawnPosition()
    {
        // Try a few times to find a valid position
        for (int attempt = 0; attempt < 10; attempt++)
        {
            // Calculate random position around player
            float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
            float distance = Random.Range(minSpawnDistanceFromPlayer, maxSpawnDistanceFromPlayer);

            // Convert to world position
            Vector3 offset = new Vector3(
                Mathf.Cos(angle),
                0f,
                Mathf.Sin(angle)
            ) * distance;

            // Full proposed position
            Vector3 proposedPosition = playerTransform.position + offset;
            // The proposed point is flattened to the player's height before the visibility test.
            proposedPosition.y = playerTransform.position.y;

            // If required, check that position is off screen
            if (spawnOffScreen)
            {
                Vector3 screenPoint = mainCamera.WorldToViewportPoint(proposedPosition);
                // A point counts as visible when it falls inside the viewport and in front of the
                // camera.
                if (screenPoint.x >= 0 && screenPoint.x <= 1 &&
                    screenPoint.y >= 0 && screenPoint.y <= 1 &&
                    screenPoint.z > 0)
                {
                    // This position is visible, try again
                    continue;
                }
            }

            return proposedPosition;
        }

        // Could not find valid position
        return null;
    }

    private void CleanupNullReferences()
    {
        // Remove any null references (destroyed enemies)
        for (int i = spawnedEnemies.Count - 1; i >= 0; i--)
        {
            if (spawnedEnemies[i] == null)
            {
                spawnedEnemies.RemoveAt(i);
            }
        }
    }

    private System.Collections.IEnumerator CleanupDeadEnemies()
    {
        // One wait object is reused for every two-second pass.
        WaitForSeconds wait = new WaitForSeconds(2f);
        while (true)
        {
            CleanupNullReferences();
            yield return wait;
        }
    }

    // Draw spawn area in scene view for debugging
    private void OnDrawGizmosSelected()
    {
        // Looks up the player itself so the gizmo also draws in the editor before Start has run.
        if (playerTransform == null)
        {
            playerTransform = GameObject.FindGameObjectWithTag("Player")?.transform;
            if (playerTransform == null)
                return;
        }

        // Draw min distance
        Gizmos.color = new Color(1f, 0f, 0f, 0.2f);
        Gizmos.DrawWireSphere(playerTransform.position, minSpawnDistanceFromPlayer);

        // Draw max distance
        Gizmos.color = new Color(0f, 1f, 0f, 0.2f);
        Gizmos.DrawWireSphere(playerTransform.position, maxSpawnDistanceFromPlayer);
    }

    // Public method to force spawn (can be called from another script or UI)
    public void ForceSpawn()
    {
        TrySpawnEnemy();
    }

    // Method to clear all enemies (useful for level transitions or debugging)
    public void ClearAllEnemies()
    {
        foreach (GameObject enemy in spawnedEnemies)
        {
            if (enemy != null)
            {
                Destroy(enemy);
            }
        }

        // Clears the list afterwards so the cap counts from zero again.
        spawnedEnemies.Clear();
    }
}
