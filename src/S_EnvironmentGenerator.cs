/*
 * Fills a box around a center transform with randomly placed, rotated, scaled and moving prefabs
 * when the object awakes. Awake settles the center and the container, then GenerateElements runs
 * once for each of the six asteroid parameter sets. Each set spawns its count through SpawnElement
 * and keeps the results in its own spawnedElements list. It then destroys any of them that lie
 * within maxDistanceToShip of the world origin. Start and Update only keep playerShipReference and
 * environmentContainer from being null.
 */
using System.Collections.Generic;
using UnityEngine;

public class S_EnvironmentGenerator : MonoBehaviour
{
    /// <summary>
    /// These are full edge lengths; SpawnElement offsets by half of each, so the default 100 gives
    /// -50 to 50 on every axis around spawnCenter.
    /// </summary>
    [SerializeField] Vector3 spawnAreaSize = new Vector3(100f, 100f, 100f);

    [Header("Press the checkbox below to destroy all and regenerate")]
    public bool respawn = false;
    [Header("Press the checkbox below to destroy all the environment elements")]
    public bool destroyAll = true;

    [Header("PROCEDURAL GENERATION PARAMETERS")]
    public SpawnParameters spawnParameters_BigAsteroids;
    public SpawnParameters spawnParameters_defaultAsteroids;
    public SpawnParameters spawnParameters_energyAsteroids;
    public SpawnParameters spawnParameters_oilAsteroids;
    public SpawnParameters spawnParameters_spaceDebrisAsteroids;
    public SpawnParameters spawnParameters_voidoliteAsteroids;

    [Header("ENEMY PARAMETERS")]
    public SpawnParameters spawnParameters_voidmites;


    [Header("END OF PROCEDURAL GENERATION PARAMETERS")]
    [SerializeField] private Transform spawnCenter;
    Transform playerShipReference;
    public Transform environmentContainer;

    // Called when the script instance is being loaded
    void Awake()
    {
        if (spawnCenter == null)
        {
            spawnCenter = transform;
        }
        // The container falls back to this object's transform before the first generation needs it.
        if (environmentContainer == null)
        {
            environmentContainer = transform;
        }
        // Runs last in Awake because SpawnElement reads both spawnCenter and environmentContainer,
        // which the lines above have just made non-null.
        GenerateEnvironmentElements();
    }

    private void Start()
    {
        if (S_GeneralControl.instance != null)
        {
            // Dereferences the ship controller and its playerShip, so both must be assigned by the
            // time Start runs.
            playerShipReference = S_GeneralControl.instance.s_ShipController.playerShip.transform;

        }
        else
        {
            playerShipReference = this.transform;

        }
    }

    void Update()
    {
        // Unity's null check is also true for a destroyed transform, so later spawns still get a
        // parent.
        if (environmentContainer == null)
        {
            environmentContainer = transform;
        }

        if (playerShipReference == null)
        {
            playerShipReference = this.transform;

        }
    }



    private void GenerateEnvironmentElements()
    {
        //Destroy past generations
        BRIDAVAN_Utils.DestroyAllMyChilds(environmentContainer);

        //Generate new elements
        GenerateElements(spawnParameters_BigAsteroids);
        GenerateElements(spawnParameters_defaultAsteroids);
        GenerateElements(spawnParameters_energyAsteroids);
        GenerateElements(spawnParameters_oilAsteroids);
        GenerateElements(spawnParameters_spaceDebrisAsteroids);
        GenerateElements(spawnParameters_voidoliteAsteroids);

    }



    public void GenerateElements(SpawnParameters parameters)
    {
        // An empty prefab array logs an error and spawns nothing for this set; a null array would
        // throw here instead.
        if (parameters.prefabs.Length == 0)
        {
            Debug.LogError("No prefabs assigned for parameter!");
            return;
        }
        // A fresh list on each call, so only the objects from this call are checked by distance
        // below.
        parameters.spawnedElements = new List<GameObject>();
        //Spawn new elements
        for (int i = 0; i < parameters.spawnAmount; i++)
        {
            parameters.spawnedElements.Add(SpawnElement(parameters));
        }

        // Distance is measured from the world origin, not from spawnCenter; e.g. with
        // maxDistanceToShip 30, an element at (10, 20, 15), about 26.9 away, is destroyed.
        parameters.CleanIfDistanceIsLessToPosition(Vector3.zero, parameters.maxDistanceToShip);




    }

    /// <summary>
    /// Picks a prefab uniformly and places it uniformly in the box, parented to
    /// environmentContainer. It then applies the optional rotation, a uniform scale and the
    /// optional velocity.
    /// </summary>
    public GameObject SpawnElement(SpawnParameters parameters)
    {

        // Select a random prefab
        GameObject prefabToSpawn = parameters.prefabs[Random.Range(0, parameters.prefabs.Length)];

        // Calculate random position within spawn area
        Vector3 randomOffset = new Vector3(
            Random.Range(-spawnAreaSize.x / 2, spawnAreaSize.x / 2),
            Random.Range(-spawnAreaSize.y / 2, spawnAreaSize.y / 2),
            Random.Range(-spawnAreaSize.z / 2, spawnAreaSize.z / 2)
        );

        Vector3 spawnPosition = spawnCenter.position + randomOffset;

        // Instantiate element
        GameObject spawnedElement = Instantiate(prefabToSpawn, spawnPosition, Quaternion.identity, environmentContainer);

        // Apply random rotation if enabled
        if (parameters.randomRotation)
        {
            // Replaces the identity rotation given to Instantiate with a uniformly random
            // orientation.
            spawnedElement.transform.rotation = Random.rotation;
        }

        // Apply random scale
        float scale = Random.Range(parameters.minScale, parameters.maxScale);
        // One factor on all three axes keeps proportions and overwrites the prefab's own local
        // scale; the defaults give 0.5 to 3.
        spawnedElement.transform.localScale = new Vector3(scale, scale, scale);

        // Add random velocity if enabled and element has Rigidbody
        if (parameters.addRandomVelocity)
        {
            // Elements without a Rigidbody keep their random pose and scale but do not move.
            Rigidbody rb = spawnedElement.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // Disable gravity for space environment
                rb.useGravity = false;

                // Apply random movement
                Vector3 randomDirection = Random.insideUnitSphere.normalized;
                float speed = Random.Range(parameters.minVelocity, parameters.maxVelocity);

                rb.linearVelocity = randomDirection * speed;
                // The same speed also scales the spin, and insideUnitSphere has length at most 1.
                // With speed 0.6, the linear speed is exactly 0.6 and the spin is at most 0.6
                // radians per second.
                rb.angularVelocity = Random.insideUnitSphere * speed;
            }
        }

        return spawnedElement;
    }

    // Visualize spawn area in editor
    void OnDrawGizmosSelected()
    {
        // Draws a translucent filled box and an opaque outline of the spawn volume, centered on
        // this transform when spawnCenter is unset.
        Gizmos.color = new Color(0.5f, 1.0f, 0.5f, 0.2f);

        if (spawnCenter != null)
        {
            Gizmos.DrawCube(spawnCenter.position, spawnAreaSize);
        }
        else
        {
            Gizmos.DrawCube(transform.position, spawnAreaSize);
        }

        Gizmos.color = new Color(0.5f, 1.0f, 0.5f, 1f);
        Gizmos.DrawWireCube(spawnCenter != null ? spawnCenter.position : transform.position, spawnAreaSize);
    }
}

/// <summary>
/// Serializable, so each set is edited inline in the Inspector; randomRotation and
/// addRandomVelocity are hidden there and default to true.
/// </summary>
[System.Serializable]
public class SpawnParameters
{
    [Header("Adjust the following parameters")]
    public int spawnAmount = 100;
    public float maxDistanceToShip = 30;
    public float minScale = 0.5f;
    public float maxScale = 3f;
    public float minVelocity = 0.1f;
    public float maxVelocity = 1f;

    [Header("Prefabs - add more perfabs to spawn")]
    public GameObject[] prefabs;
    [HideInInspector]
    public bool randomRotation = true;
    [HideInInspector]
    public bool addRandomVelocity = true;

    public List<GameObject> spawnedElements;


    /// <summary>
    /// The comparison is strict, so an element exactly at that distance survives; destroyed objects
    /// stay in the list.
    /// </summary>
    public void CleanIfDistanceIsLessToPosition(Vector3 position, float distance)
    {
        for (int i = 0; i < spawnedElements.Count; i++)
        {
            if (Vector3.Distance(spawnedElements[i].transform.position, position) < distance)
            {
                Object.Destroy(spawnedElements[i]);
            }
        }
    }
}
