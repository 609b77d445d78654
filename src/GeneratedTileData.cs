/*
 * Keeps the objects built for one tile grid: a flat array of tile objects stored row by row, plus
 * containers that parent tile, secret and collider objects so each group can be destroyed in one
 * call. The setters reparent each object into its container, and only regular tiles go into the
 * array. The destroy methods clear the grid size and array, destroy the container GameObjects and
 * null their references.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GeneratedTileData
{
    public GameObject[] tileObjects;
    public Transform tileObjectContainer;
    public Transform colliderContainer;
    public Transform secretContainer;
    public int tilesX;
    public int tilesZ;

    public List<GameObject> hideWhenSecretFound;

    public void SetTileObject(int x, int z, GameObject go)
    {
        go.transform.parent = tileObjectContainer;
        // Row-major index, so tileObjects must hold tilesX * tilesZ entries; with tilesX = 4, tile
        // (1, 2) lands at 1 + 2 * 4 = 9.
        tileObjects[x + z * tilesX] = go;
    }

    public void SetSecretTileObject(int x, int z, GameObject go)
    {
        // Secret objects are only parented, not stored, so GetTileObject never returns them.
        go.transform.parent = secretContainer;
    }

    public GameObject GetTileObject(int x, int z)
    {
        return tileObjects[x + z * tilesX];
    }

    public void DestroyGeneratedData()
    {
        tilesX = 0;
        tilesZ = 0;
        tileObjects = null;

        DestroyGeneratedTileObjects();
        DestroyGeneratedColliders();
    }

    public void DestroyGeneratedTileObjects()
    {
        if (tileObjectContainer != null) Object.Destroy(tileObjectContainer.gameObject);
        if (secretContainer != null) Object.Destroy(secretContainer.gameObject);
        // Dropped so the generator builds into new containers instead of ones about to go.
        tileObjectContainer = null;
        secretContainer = null;
    }

    public void DestroyGeneratedColliders()
    {
        if (colliderContainer != null) Object.Destroy(colliderContainer.gameObject);
        colliderContainer = null;
    }

}
