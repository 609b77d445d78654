/*
 * Tracks collectibles inside a trigger sphere that have no wall between them and this detector,
 * and plays a slow-motion camera moment when the next pickup would hit the current value shot's
 * trigger amount. Update drops collected entries and starts the SlowDown coroutine once the
 * player's rigidbody is fast enough and ShouldDoSlowdown holds. SlowDown eases Time.timeScale down
 * and pulls the pan-zoom camera toward a point between the detector and the nearest tracked
 * collectible. When the conditions end, it eases both back and clears the camera override. The
 * _activated flag keeps a second coroutine from starting while one runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
public class LastCollectibleDetector : MonoBehaviour
{
    [Tooltip("How close the camera should be to the target.")]


    public float cameraDistance = 3f;
    [Tooltip("Where the target is (in percentage) along the vector between the player and the target coin.")]

    [Range(0, 1)]

    public float coinToPlayerDistanceRatio = .8f;
    [Tooltip("How many seconds it takes to reach the full slow-mo time scaling.")]

    public float timeToSlowdown = .25f;
    [Tooltip("Limits the time that the game can stay in slow-mo.")]

    public float maxTimeInSlowdown = 5f;
    [Tooltip("How many seconds until the camera's target reaches the desired camera distance.")]

    public float timeToZoom = 1f;
    [Tooltip("To what percentage the time should eventually be scaled to.")]

    public float timeScale;

    /// <summary>
    /// The player's rigidbody speed must stay above this for slow-mo to start and continue.
    /// </summary>
    public float playerMinSpeed = 1f;

    private Player _player;

    /// <summary>
    /// Only the Wall layer's bit is set, so the line-of-sight raycast hits walls alone.
    /// </summary>
    private int _layerMask;

    /// <summary>
    /// Set for the whole life of SlowDown so Update cannot start overlapping coroutines.
    /// </summary>
    private bool _activated = false;

    private bool _restricted = false;

    private SphereCollider _collider;

    private float _cameraDistanceBefore;

    private List<Collectible> _collectiblesInRange;


    void Awake()
    {
        _collider = GetComponent<SphereCollider>();
        // A trigger collider raises OnTriggerEnter/Exit rather than physical collisions.
        _collider.isTrigger = true;
        _collectiblesInRange = new List<Collectible>(40);
        _layerMask = 1 << LayerMask.NameToLayer("Wall");
        _player = GetComponentInParent<Player>();
    }

    void Update()
    {
        // After RemoveAt the next item shifts into slot i, so i is decremented to avoid skipping
        // it.
        for (int i = 0; i < _collectiblesInRange.Count; i++)
        {
            if (_collectiblesInRange[i].collected)
            {
                _collectiblesInRange.RemoveAt(i);
                i--;
            }
        }
        if (_player.rigidbody.velocity.magnitude > playerMinSpeed && !_activated && ShouldDoSlowdown())
        {
            StartCoroutine(SlowDown());
        }
    }

    /// <summary>
    /// Picks the collectible nearest to the detector, or returns null when the list is empty; on
    /// ties the earlier entry wins.
    /// </summary>
    Collectible GetClosestCollectible()
    {
        Collectible closestCoin = null;
        float currentClosestDistance = Mathf.Infinity;

        for (int i = 0; i < _collectiblesInRange.Count; i++)
        {
            float dist = Vector3.Distance(_collectiblesInRange[i].transform.position, transform.position);
            if (currentClosestDistance > dist)
            {
                currentClosestDistance = dist;
                closestCoin = _collectiblesInRange[i];
            }
        }
        return closestCoin;
    }

    bool ShouldDoSlowdown()
    {
        BonusPerRound.ValueShotSettings valueShotSettings = LevelManager.instance.playerStatus.CurrentValueShot();
        int collected = LevelManager.instance.playerStatus.collectiblesThisMove;

        // With triggerAmount 5 and 4 collected this move, this is true, so the next pickup reaches
        // the trigger amount.
        return (_collectiblesInRange.Count > 0
                    && valueShotSettings.triggerAmount - 1 == collected);
    }

    IEnumerator SlowDown()
    {
        _activated = true;
        PanZoomCamera pzCamera = LevelManager.instance.panZoomCamera;
        // Saved so the camera can be put back at its starting zoom afterwards.
        float origDistance = pzCamera.currentDistance;

        float timeInSlowdown = 0f;
        float currentRatio = 0f;

        Collectible collectible = GetClosestCollectible();
        if (collectible != null)
        {
            // The coin's position is read once, so the aim point follows only the detector's
            // movement.
            Vector3 colliderPos = collectible.transform.position;
            Vector3 diff = colliderPos - transform.position;
            Vector3 dir = diff.normalized;
            float dist = diff.magnitude;

            while (_player.rigidbody.velocity.magnitude > playerMinSpeed && ShouldDoSlowdown() && !collectible.IsCollected() && timeInSlowdown < maxTimeInSlowdown)
            {
                diff = colliderPos - transform.position;
                dir = diff.normalized;
                dist = diff.magnitude;
                // Lerp clamps t, so with timeToZoom 1 and ratio 0.8 the target sits 40% of the way
                // to the coin at 0.5 s, then stays at 80%.
                currentRatio = Mathf.Lerp(0, coinToPlayerDistanceRatio, timeInSlowdown / timeToZoom);

                Vector3 targetPos = transform.position + (dir * (dist * currentRatio));

                float currentDistance = Mathf.Lerp(origDistance, cameraDistance, timeInSlowdown / timeToZoom);
                LevelManager.instance.panZoomCamera.SetOverrideTarget(targetPos, currentDistance);
                Time.timeScale = Mathf.Lerp(1f, timeScale, timeInSlowdown / timeToSlowdown);

                yield return new WaitForEndOfFrame();

                // Unscaled time keeps the slowdown's own timers, including maxTimeInSlowdown, in
                // real seconds.
                timeInSlowdown += Time.unscaledDeltaTime;
            }

            float timeInSpeedUp = 0f;
            float currentRatioBefore = currentRatio;
            // The ease back lasts timeToSlowdown, but the camera lerps use timeToZoom; with the
            // defaults of 0.25 and 1 they cover only a quarter of the way, and the lines after the
            // loop restore the camera fully.
            while (timeInSpeedUp < timeToSlowdown)
            {
                diff = colliderPos - transform.position;
                dir = diff.normalized;
                dist = diff.magnitude;
                currentRatio = Mathf.Lerp(currentRatioBefore, 0, timeInSpeedUp / timeToZoom);

                Vector3 targetPos = transform.position + (dir * (dist * currentRatio));
                float currentDistance = Mathf.Lerp(cameraDistance, origDistance, timeInSpeedUp / timeToZoom);
                LevelManager.instance.panZoomCamera.SetOverrideTarget(targetPos, currentDistance);
                Time.timeScale = Mathf.Lerp(timeScale, 1f, timeInSpeedUp / timeToSlowdown);

                timeInSpeedUp += Time.unscaledDeltaTime;

                yield return new WaitForEndOfFrame();
            }
            LevelManager.instance.panZoomCamera.SetNoOverrideTarget();
            pzCamera.SetDistance(origDistance);
            // Resets the time scale exactly, since the last loop pass can stop short of t = 1.
            Time.timeScale = 1f;
        }

        _activated = false;
    }

    void OnTriggerEnter(Collider collider)
    {
        // A collectible counts only if it is uncollected and a ray from the detector to its center
        // hits no wall; its line of sight is not checked again later.
        Collectible col = collider.GetComponent<Collectible>();

        if (col && !col.collected)
        {
            Vector3 diff = collider.transform.position - transform.position;
            Vector3 dir = diff.normalized;

            if (!Physics.Raycast(transform.position, dir, diff.magnitude, _layerMask))
                _collectiblesInRange.Add(col);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        Collectible col = collider.GetComponent<Collectible>();
        if (col)
        {
            // Removal does not depend on line of sight, and only the first matching entry is
            // removed.
            _collectiblesInRange.Remove(col);
        }
    }
}
