/*
 * Drives a player ball that is aimed by dragging away from it and launched on release. Tap events
 * from TapCollider call MouseDown, which counts a move and starts aiming. Update then casts the
 * pointer onto a horizontal plane through the ball to draw the aim lines, spin the spinner and
 * shake the camera. MouseUp turns the drag length into a force through ApplyForce and calls
 * StartMove, which records the start position and runs CheckVelocity until the ball stops and
 * PlayerStatus is told. Every frame Update also sets roll volume and fire, ember or plasma
 * emission from speed, collectibles this move and super mode.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class Player : MonoBehaviour
{
    [Header("Control Settings")]
    public float minDragDistance = .5f;
    public float maxDragDistance = 7.5f;
    public float shakeStartAt = 5f;
    public float trailHeight = 1f;
    public float spinnerSpeed = 1f;

    [Header("Physics Settings")]
    float minVelocity = .01f;
    public float normalDrag;
    public float stopDrag;
    /// <summary>
    /// VelocityChange ignores mass, so the value from ApplyForce becomes a change of speed
    /// directly.
    /// </summary>
    public ForceMode releaseForceMode = ForceMode.VelocityChange;

    [Header("Sound settings")]
    public float minVolume; // this is when player is on ground
    public float maxVolume = 1; // this is when player is in air
    /// <summary>
    /// Update lerps volume linearly up to this speed; with minVolume 0, maxVolume 1 and speed 2.5,
    /// volume is 0.5.
    /// </summary>
    public float volumeDropAtSpeed = 5; // this is when player is going fastest

    [Header("Particle settings")]
    public float maxEmissionRate = 50;
    public float maxEmissionAtSpeed = 50;
    /// <summary>
    /// At or above emberEffectLimit collectibles this move, embers run at full rate and fire at
    /// half; at bigFireEffectLimit fire also goes to full rate.
    /// </summary>
    public int emberEffectLimit = 5;
    public int bigFireEffectLimit = 10;

    [Header("Level Object Settings")]
    public float teleportTime = 1f;
    /// <summary>
    /// Seconds after a launch during which affectedByMagnets stays false.
    /// </summary>
    public float magnetAffectionTime = .2f;

    [Header("References")]
    public AudioSource rollAudio;
    public AudioSource hurtSounds;
    public SphereCollider mainCollider;
    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;
    public ParticleSystem emberParticleSystem;
    public ParticleSystem fireParticleSystem;
    public ParticleSystem plasmaParticleSystem;
    public ParticleSystem teleportParticleSystem;
    public ParticleSystem dustParticleSystem;
    public Transform tapFollowTransform;
    public TapCollider tapCollider;
    public new Rigidbody rigidbody;
    public LineRenderer directionLineRenderer;
    public LineRenderer lineRenderer;
    public LineRenderer aimLineRenderer;
    public TrailRenderer trailRenderer;
    public Transform spinner;
    public CoinMagnet coinMagnet;
    public RotateWithRigidbody rotateWithRigidbody;

    [Header("Runtime Initialized Data")]
    public bool controllingDrag;
    public bool affectedByMagnets;
    public bool beingTeleported;
    public bool beingLasered;
    public bool dragging;
    public Plane centerPlane;
    /// <summary>
    /// While above zero the ball counts as moving and MouseDown ignores presses.
    /// </summary>
    public int controllers;
    public Color originalColor;
    public PlayerDecoration decoration;

    public float distanceTraveled;

    /// <summary>
    /// Launch positions with the most recent on top; cleared whenever the component is enabled.
    /// </summary>
    public Stack<Vector3> startPosStack;

    Vector3 _dragStartPos;
    Ray _mouseRay;
    float _lastLaunchTime;
    /// <summary>
    /// Set only when MouseDown counted a move, so MouseUp gives back exactly that one move on a
    /// failed release.
    /// </summary>
    bool _pressCountedMove;
    /// <summary>
    /// Accumulated spinner roll in degrees; it keeps growing across drags and is never reset.
    /// </summary>
    float _xRotAmount;
    int _aimLineLayerMask;

    public void LaunchDust(Vector3 point)
    {
        dustParticleSystem.transform.position = point;
        dustParticleSystem.Emit(5);
    }

    public bool BeingControlled()
    {
        return controllers > 0;
    }

    public float TimeSinceLastLaunch()
    {
        return Time.time - _lastLaunchTime;
    }

    public float GetSpeed()
    {
        return rigidbody.velocity.magnitude;
    }

    public bool IsMoving()
    {
        return GetSpeed() > minVelocity || BeingControlled();
    }

    public void StopControllingDrag()
    {
        controllingDrag = false;
    }

    /// <summary>
    /// Hides all three aim lines and clears drag state, but leaves velocity and moveIndex alone;
    /// callers adjust the move count first.
    /// </summary>
    public void CancelMove()
    {
        dragging = false;
        controllingDrag = false;
        directionLineRenderer.enabled = false;
        aimLineRenderer.enabled = false;
        lineRenderer.enabled = false;
    }

    public void StartMove()
    {
        lineRenderer.enabled = false;
        // Saved so PopLastMoveStartPosition can return the ball to where this move began.
        startPosStack.Push(transform.position);

        controllingDrag = true;
        // CheckVelocity runs until the ball stops and then reports the stop. A teleport starts it
        // again; PlayerStatus counts the end of a move once.
        StartCoroutine(CheckVelocity());
        StartCoroutine(CheckMagnetAffectionTime());

        // Read by TimeSinceLastLaunch.
        _lastLaunchTime = Time.time;

        rollAudio.volume = maxVolume;

        decoration.SetOnlyInMotionParticles(true);
    }

    public Vector3 PopLastMoveStartPosition()
    {
        // An empty stack falls back to the level's player start position.
        if (startPosStack.Count > 0)
        {
            return startPosStack.Pop();
        }
        return LevelManager.instance.level.GetPlayerStartPosition();
    }

    void OnEnable()
    {
        // Components are fetched here, and ResetDecoration sets meshRenderer, so both are ready
        // before Start reads the material color.
        trailRenderer = GetComponent<TrailRenderer>();
        lineRenderer = GetComponent<LineRenderer>();
        rigidbody = GetComponent<Rigidbody>();

        int collectibleLayer = LayerMask.NameToLayer("Collectible");
        int requiredCollectibleLayer = LayerMask.NameToLayer("RequiredCollectible");
        int ignoreLayer = LayerMask.NameToLayer("Ignore Raycast");

        int collectiblesLayerMask = 1 << collectibleLayer | 1 << requiredCollectibleLayer | 1 << ignoreLayer;
        // Exclusive-or with the three layer bits makes the aim raycast mask differ from this
        // constant in exactly the collectible, required collectible and ignore layers.
        _aimLineLayerMask = 268435455 ^ collectiblesLayerMask;

        ResetDecoration();

        startPosStack = new Stack<Vector3>(20);
    }

    /// <summary>
    /// Swaps the current skin decoration for a new instance of the selected ball skin and points
    /// meshRenderer, meshFilter and the rotation target at its mesh.
    /// </summary>
    public void ResetDecoration()
    {
        if (decoration)
        {
            Destroy(decoration.gameObject);
        }

        PlayerData.BallSkinData data = PlayerData.GetCurrentBallSkin();

        decoration = Instantiate(data.prefab.gameObject).GetComponent<PlayerDecoration>();
        // Passing false keeps the prefab's local position and rotation relative to the ball.
        decoration.transform.SetParent(transform, false);

        meshRenderer = decoration.meshObject.GetComponent<MeshRenderer>();
        meshFilter = decoration.meshObject.GetComponent<MeshFilter>();

        rotateWithRigidbody.target = decoration.meshObject.transform;

        // Motion-only particles start stopped until the next StartMove.
        decoration.SetOnlyInMotionParticles(false);
    }


    // Use this for initialization
    void Start ()
    {
        originalColor = meshRenderer.material.color;
        tapCollider.OnTapDown += MouseDown;
        tapCollider.OnTapUp += MouseUp;

        // Horizontal plane at the ball's height; MouseDown rebuilds it at each press so drags are
        // measured level with the ball.
        centerPlane = new Plane(Vector3.up, transform.position);

        directionLineRenderer.enabled = false;
        aimLineRenderer.enabled = false;
    }

    // Update is called once per frame
    void Update ()
    {

        PanZoomCamera cam = LevelManager.instance.panZoomCamera;
        float speed = rigidbody.velocity.magnitude;

        rollAudio.volume = Mathf.Lerp(minVolume, maxVolume, Mathf.Clamp01(speed / volumeDropAtSpeed));

        // IsMoving is checked each frame, so sound follows launches, stops and controller counts.
        if (IsMoving() && !rollAudio.isPlaying)
        {
            rollAudio.Play();
        }else if (!IsMoving() && rollAudio.isPlaying)
        {
            rollAudio.Stop();
        }

        // Super mode replaces fire and embers with plasma while moving; a stopped ball emits
        // nothing.
        if (IsMoving() && !LevelManager.instance.superModeActive)
        {
            int collectiblesThisMove = LevelManager.instance.playerStatus.collectiblesThisMove;

            if (collectiblesThisMove >= emberEffectLimit)
            {
                if(collectiblesThisMove < bigFireEffectLimit)
                {
                    fireParticleSystem.emissionRate = (maxEmissionRate / 2f);
                }
                else
                {
                    fireParticleSystem.emissionRate = maxEmissionRate;
                }

                emberParticleSystem.emissionRate = maxEmissionRate;
            }
            else
            {
                fireParticleSystem.emissionRate = 0;
                emberParticleSystem.emissionRate = 0;
            }

            plasmaParticleSystem.emissionRate = 0;
        }
        else if(IsMoving())
        {
            fireParticleSystem.emissionRate = 0;
            emberParticleSystem.emissionRate = 0;
            plasmaParticleSystem.emissionRate = maxEmissionRate;
        }
        else
        {
            fireParticleSystem.emissionRate = 0;
            emberParticleSystem.emissionRate = 0;
            plasmaParticleSystem.emissionRate = 0;
        }

        // Aiming only runs while dragging with the ball at rest; otherwise Update ends here.
        if (!dragging || IsMoving())
        {
            return;
        }

        _mouseRay = cam.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

        float distance = 0.0f;
       
        if (centerPlane.Raycast(_mouseRay, out distance))
        {
            tapFollowTransform.position = _mouseRay.GetPoint(distance);

            // Points from the pointer back to the start, so the launch goes opposite the pull.
            Vector3 dragVector = _dragStartPos - _mouseRay.GetPoint(distance);
            // Capped for display; pulling 10 units counts as 7.5 with the default maxDragDistance.
            float mag = Mathf.Min(dragVector.magnitude, maxDragDistance);

            // Too short a drag collapses the lines and returns before the magnet range update
            // below.
            if (mag < minDragDistance)
            {
                lineRenderer.SetPosition(1, Vector3.zero);
                directionLineRenderer.SetPosition(1, Vector3.zero);
                aimLineRenderer.SetPosition(1, Vector3.zero);
                return;
            }

            if(mag > shakeStartAt)
            {
                float baseAmount = PlayerData.GetCurrentLevelUpData().shakeAmount;
                // Runs from 0 to 1 over the shake band; with defaults, mag 6.25 gives (6.25 - 5) /
                // 2.5 = 0.5.
                float shakePercentage = (mag - shakeStartAt) / (maxDragDistance - shakeStartAt);

                // shake due to drag
                cam.ShakeThisFrame(baseAmount, shakePercentage);
            }

            // Flattened and normalized so only the horizontal direction is used for aiming and
            // launch.
            dragVector.y = 0;
            dragVector = dragVector.normalized;

            // The spinner turns faster the longer the drag, scaled by spinnerSpeed.
            _xRotAmount += 360f * spinnerSpeed * mag * Time.deltaTime;

            spinner.rotation = Quaternion.LookRotation(dragVector) * Quaternion.Euler(_xRotAmount, 0, 0);

            if(mag > minDragDistance)
            {
                directionLineRenderer.SetPosition(1, dragVector * 2.0f);
            }

            // The pull line points back toward the pointer by the drag length, raised by
            // trailHeight.
            lineRenderer.SetPosition(1, -dragVector * Mathf.Clamp(mag, minDragDistance, maxDragDistance) + Vector3.up * trailHeight);

            RaycastHit hit = new RaycastHit();

            // If nothing is hit within 100 units, the aim line keeps its previous end point.
            if(mag > minDragDistance && Physics.Raycast(transform.position, dragVector, out hit, 100f, _aimLineLayerMask))
            {
                aimLineRenderer.SetPosition(1, transform.InverseTransformPoint(hit.point));
            }
        }

        // This comes after the aiming returns, so the magnet range is refreshed only while aiming
        // with a drag of at least minDragDistance.
        float magnetRange = PlayerData.GetCurrentLevelUpData().coinMagnetismRange;
        coinMagnet.SetRange(magnetRange + mainCollider.radius); // note, the actual sphere gets smaller obviously, need to account for this. 
    }

    void FixedUpdate()
    {
        float speed = rigidbody.velocity.magnitude;

        // Integrates speed over each physics step, so distance counts while controlled or stopped
        // too.
        distanceTraveled += speed * Time.fixedDeltaTime;
    }

    void MouseDown()
    {
        // No aim starts when out of moves or while the ball is controlled.
        if(LevelManager.instance.OutOfMoves() || BeingControlled())
        {
            return;
        }

        if (!dragging && !IsMoving())
        {
            directionLineRenderer.enabled = true;
            aimLineRenderer.enabled = true;
            lineRenderer.enabled = true;

            LevelManager.instance.playerStatus.ResetMove();
            dragging = true;
            _dragStartPos = transform.position;
            centerPlane = new Plane(Vector3.up, transform.position);

            // Clears leftover drift so IsMoving stays false during the drag.
            rigidbody.velocity = Vector3.zero;

            spinner.gameObject.SetActive(true);

            if (!LevelManager.instance.superModeActive)
            {
                // The move counts on press; a failed release in MouseUp gives back only a move its
                // own press counted.
                LevelManager.instance.playerStatus.moveIndex++;
                _pressCountedMove = true;
            }
        }
    }

    void DisableAimObjects()
    {
        spinner.gameObject.SetActive(false);
        directionLineRenderer.enabled = false;
        aimLineRenderer.enabled = false;
        lineRenderer.SetPosition(1, Vector3.zero);
    }

    void MouseUp()
    {
        if (IsMoving())
        {
            return;
        }

        DisableAimObjects();
        // Taken and cleared before any branch, so a later release cannot give the same move back
        // twice.
        int counted = _pressCountedMove ? 1 : 0;
        _pressCountedMove = false;

        if (dragging)
        {
            // dragging stays true for half a second, so a press in that window is ignored by
            // MouseDown.
            StartCoroutine(SetDraggingFalse());
        
            float distance = 0.0f;

            // Uses the pointer ray from the last Update, not a new one at release.
            if (centerPlane.Raycast(_mouseRay, out distance))
            {
                Vector3 dragVector = _dragStartPos - _mouseRay.GetPoint(distance);

                float mag = dragVector.magnitude;

                // The uncapped length is passed on; ApplyForce clamps its ratio.
                if (mag > minDragDistance)
                {

                    dragVector.y = 0;
                    dragVector = dragVector.normalized;

                    // do magnitude
                    ApplyForce(dragVector, mag);
                    StartMove();
                }
                else
                {
                    LevelManager.instance.playerStatus.moveIndex -= counted;
                    CancelMove();
                }
            }
            else
            {
                LevelManager.instance.playerStatus.moveIndex -= counted;
                CancelMove();
            }
        }
        else
        {
            // A counted press whose drag the earlier release's timer ended gives its move back.
            LevelManager.instance.playerStatus.moveIndex -= counted;
            CancelMove();
        }
    }

    IEnumerator SetDraggingFalse()
    {
        yield return new WaitForSeconds(.5f);
        dragging = false;
    }

    /// <summary>
    /// Maps drag distance to launch strength on a curve from 0 to maxReleaseForce. With max 100:
    /// min is 10; dist 0 gives 10^1 - 10 + 0 = 0; dist 3.75 gives ratio 0.5 and about 31.6 - 10 + 5
    /// = 26.6; dist 7.5 gives 100 - 10 + 10 = 100.
    /// </summary>
    void ApplyForce(Vector3 dir, float dist)
    {
        float maxReleaseStrength = PlayerData.GetCurrentLevelUpData().maxReleaseForce;

        // force needs to be exponential because of drag. (force is times rigidbody mass, this causes more drag)
        float minReleaseStrength = Mathf.Sqrt(maxReleaseStrength);

		float ratio = Mathf.Clamp(dist / maxDragDistance, 0f, 1f);
        float released = Mathf.Pow(minReleaseStrength, 1 + ratio);
        released -= minReleaseStrength;
        released += minReleaseStrength * ratio;

        // Pushed at the ball's rear surface along the launch line.
        rigidbody.AddForceAtPosition(dir * released,
            transform.position - dir * mainCollider.radius,
            releaseForceMode);
    }

    /// <summary>
    /// After a one-second grace period, raises drag to stopDrag below speed 3 each frame until the
    /// ball stops, then resets drag, stops motion particles, recenters the camera and reports the
    /// stop unless the level has ended.
    /// </summary>
    IEnumerator CheckVelocity()
    {
        yield return new WaitForSeconds(1f); // one second delay to avoid it stopping at first checkpoint
        while (IsMoving())
        {
            float speed = rigidbody.velocity.magnitude;

            if (speed < 3)
            {
                rigidbody.drag = stopDrag;
            }
            else
            {
                rigidbody.drag = normalDrag;
            }
            yield return new WaitForEndOfFrame();
        }

        rollAudio.Stop();

        if (!LevelManager.instance.hasEnded)
        {
            LevelManager.instance.playerStatus.OnPlayerStopped();
        }
        
        rigidbody.drag = normalDrag;

        decoration.SetOnlyInMotionParticles(false);

        LevelManager.instance.panZoomCamera.SetTarget(transform.position);
    }

    /// <summary>
    /// Keeps magnets from pulling the ball for magnetAffectionTime after each launch.
    /// </summary>
    IEnumerator CheckMagnetAffectionTime()
    {
        affectedByMagnets = false;
        yield return new WaitForSeconds(magnetAffectionTime);
        affectedByMagnets = true;
    }

    /// <summary>
    /// Draws the last pointer ray down to the aim plane in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        float distance = 0.0f;

        if (centerPlane.Raycast(_mouseRay, out distance))
        {
            Gizmos.DrawLine(_mouseRay.origin, _mouseRay.GetPoint(distance));
        }
    }
}
