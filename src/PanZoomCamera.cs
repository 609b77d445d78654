/*
 * Keeps the camera currentDistance behind a target point along its own view axis and eases it
 * there from Update. In the editor, scroll and mouse drag change the distance and target; on
 * devices, pinch, double tap and one-finger drag do. Panning keeps the target inside the level
 * bounds, and the target snaps to the player while the player moves. StartLevelRoundTrip calls
 * Reset and may fly the target along the level's camera spline before input is allowed. EndRoutine
 * orbits the player once the level has ended, and LateUpdate adds a shake requested for one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanZoomCamera : MonoBehaviour
{
    public float followSpeed;
    public float zoomSpeed;
    public float panSpeed;

    public float beginningTargetOffset = 2.0f;
    public float beginningFollowSpeed = 10.0f;

    public float maxFollowSpeed = 15.0f;
    public float minFollowSpeed = 5.0f;

    public float startDist = 10.0f;

    /// <summary>
    /// Used only for the framing distance computed after the round trip; later zooming clamps to
    /// minDist instead.
    /// </summary>
    public float minDistBeginning = 35.0f;
    public float minDist = 10.0f;

    public float maxDist = 50.0f;

    public float currentDistance;

    public float maxZoomSpeed = 10;
    public float minZoomSpeed = 5;
    public float maxPanSpeed = 10;
    public float minPanSpeed = 2;

    public float shakeAmount;

    public float endRotationSpeed = 2.0f;

    public float distScalingAtBeginning = 0.5f;
    
    private Camera _camera;

    private Quaternion _originalRotation;

    /// <summary>
    /// Cleared only once no finger touches the screen, so a held double tap zooms just once.
    /// </summary>
    private bool _tapZoomDone;
    private bool _overriddenTarget;
    private bool _startDone;
    private bool _zooming;
    private bool _checkingOutLevel;
    private bool _endRoutineStarted;
    private bool _shakeThisFrame;
    /// <summary>
    /// Previous-frame viewport positions of the two pinch fingers; allocated by Reset.
    /// </summary>
    private Vector2[] _touchStartPositions;
    private Vector3 _target;
    private Vector3 _mousePosLastFrame;
    private float _shakePercentage;

    public Vector3 GetTarget()
    {
        return this._target;
    }

    public void SetDistance(float distance)
    {
        this.currentDistance = distance;
    }

    public void SetTarget(Vector3 target)
    {
        this._target = target;
    }

    public void SetOverrideTarget(Vector3 target, float distance)
    {
        this._overriddenTarget = true;
        this.currentDistance = distance;
        this._target = target;
    }

    public void SetNoOverrideTarget()
    {
        this._overriddenTarget = false;
    }

    /// <summary>
    /// The shake lasts one frame because LateUpdate applies it and clears the flag, so callers
    /// repeat this call each frame they want shaking.
    /// </summary>
    public void ShakeThisFrame(float amount, float shakePercentage)
    {
        this._shakeThisFrame = true;
        this.shakeAmount = amount;
        this._shakePercentage = shakePercentage;
    }

    void OnEnable()
    { 
        this._camera = GetComponent<Camera>();
        this._originalRotation = transform.rotation;
    }

    public void Reset()
    {
        StopAllCoroutines();
        this._endRoutineStarted = false;
        this._startDone = false;
        transform.rotation = this._originalRotation;
        currentDistance = startDist;
        // If the ray misses, the old target stays and the distance remains startDist.
        Ray ray = GetComponent<Camera>().ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        float enter = 0;
        if (LevelManager.instance.player.centerPlane.Raycast(ray, out enter))
        {
            this._target = ray.GetPoint(enter);
            this.currentDistance = Mathf.Clamp(Vector3.Distance(transform.position, this._target), minDist, maxDist);
            transform.position += transform.forward * this.currentDistance;
        }
        // Update's pinch code indexes this array, so Reset must run before any two-finger touch is
        // handled.
        this._touchStartPositions = new Vector2[2];
    }

    public void StartLevelRoundTrip(Action doAfter)
    {
        Reset();
        
        // doAfter then runs before this method returns.
        if (LevelManager.instance.level.cameraSpline == null)
        {
            this._startDone = true;
            this.currentDistance = startDist;
            doAfter();
            return;
        }
        transform.position = GetTargetPositionWithOffset();
        StartCoroutine(DoLevelRoundTrip(doAfter));
    }

    void Update()
    {
        if (MenuManager.instance.pauseMenu.IsShown())
            return;

        // Holds still while the level loads if the player already has a rigidbody.
        if (!LevelManager.IsLoaded())
        {
            if (LevelManager.instance.player != null && LevelManager.instance.player.rigidbody != null)
            {
                return;
            }
        }

        //recalculate speeds
        float distanceRatio = (this.currentDistance - minDist) / (maxDist - minDist);
        // Follow is fastest when close in and slowest when far out; panning and zooming go the
        // other way.
        // The level's round trip keeps its own high follow speed until it is done.
        if (this._startDone)
            this.followSpeed = Mathf.Lerp(this.maxFollowSpeed, this.minFollowSpeed, distanceRatio);
        // distanceRatio is 0 at minDist and 1 at maxDist, and Mathf.Lerp clamps it; e.g. distance
        // 30 gives 0.5, so panSpeed 6 and zoomSpeed 7.5 with the defaults.
        this.panSpeed = Mathf.Lerp(this.minPanSpeed, this.maxPanSpeed, distanceRatio);
        this.zoomSpeed = Mathf.Lerp(this.minZoomSpeed, this.maxZoomSpeed, distanceRatio);

        // EndRoutine owns the transform until it clears this flag, so meanwhile Update only
        // refreshes speeds.
        if (this._endRoutineStarted)
            return;

        if (LevelManager.instance.hasEnded && this._endRoutineStarted == false)
        { 
            StartCoroutine(EndRoutine());
            this._endRoutineStarted = true;
            return;
        }
            
        // The factor is followSpeed times deltaTime, and Vector3.Lerp clamps it to 1, so the round
        // trip's followSpeed of 1000 makes the camera snap to its target each frame.
        transform.position = Vector3.Lerp(transform.position, GetTargetPositionWithOffset(), followSpeed * Time.deltaTime);

        // During the round trip only the easing above runs, while the coroutine moves _target
        // itself.
        if (this._startDone == false)
            return;

        if (this._overriddenTarget)
            return;
        
        // Height of the view at currentDistance, so pan and zoom steps scale with what is on
        // screen; e.g. distance 10 and a 60 degree field of view give about 11.5 world units.
        float targetHeight = 2.0f * currentDistance * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        if (Application.isEditor)
        {
            currentDistance -= Input.mouseScrollDelta.y * targetHeight * zoomSpeed * Time.deltaTime;
            currentDistance = Mathf.Clamp(currentDistance, minDist, maxDist);

            if (Input.GetMouseButton(0) && 
                !LevelManager.instance.player.dragging && 
                !LevelManager.instance.player.IsMoving())
            {
                this._checkingOutLevel = true;
                // Last minus current position, so the target moves opposite to the drag and the
                // level appears to follow the pointer; viewport delta times targetHeight gives
                // world units, and screen y maps to world z.
                Vector3 dp = (Camera.main.ScreenToViewportPoint(this._mousePosLastFrame - Input.mousePosition)) * panSpeed;
                dp *= targetHeight;
                this._target.x += dp.x;
                this._target.z += dp.y;
                this._target.y = LevelManager.instance.player.transform.position.y;

                this._target.x = Mathf.Clamp(this._target.x, LevelManager.instance.level.bounds.min.x, LevelManager.instance.level.bounds.max.x);
                this._target.z = Mathf.Clamp(this._target.z, LevelManager.instance.level.bounds.min.z, LevelManager.instance.level.bounds.max.z);
            }
            else
            {
                this._checkingOutLevel = false;
            }

            this._mousePosLastFrame = Input.mousePosition;
        }
        else
        {
            if (!LevelManager.instance.player.dragging)
            {
                // One transition per frame: two fingers start a pinch and record positions,
                // leaving two fingers ends it, one finger on an idle player starts a pan, and a
                // pan stops when the count changes or dragging begins.
                if (!this._zooming && Input.touchCount == 2)
                {
                    this._zooming = true;
                    this._touchStartPositions[0] = GetViewportInputPos(0);
                    this._touchStartPositions[1] = GetViewportInputPos(1);
                }
                else if (this._zooming && Input.touchCount != 2)
                {
                    this._zooming = false;
                }
                else if (!this._checkingOutLevel && Input.touchCount == 1 && 
                    !LevelManager.instance.player.dragging && 
                    !LevelManager.instance.player.IsMoving())
                {
                   
                    this._mousePosLastFrame = Input.GetTouch(0).position;
                    this._checkingOutLevel = true;
                }
                else if(this._checkingOutLevel)
                {
                    if (Input.touchCount != 1 || LevelManager.instance.player.dragging)
                    {
                        this._checkingOutLevel = false;
                    }
                }

                bool tapZoomed = false;
                if (!this._tapZoomDone && Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).tapCount == 2)
                    {
                        // Jumps to whichever limit is farther away; e.g. limits 10 and 50 with
                        // currentDistance 40 give 10 to max and 30 to min, so the distance becomes
                        // 10.
                        if (Mathf.Abs(this.maxDist - this.currentDistance) < Mathf.Abs(this.minDist - this.currentDistance))
                        {
                            this.currentDistance = this.minDist;
                        }
                        else
                        {
                            this.currentDistance = this.maxDist;
                        }

                        this._tapZoomDone = true;
                        tapZoomed = true;
                    }
                }

                if (!tapZoomed)
                {
                    if (this._zooming)
                    {
                        float prevPinchDistance = Vector2.Distance(this._touchStartPositions[0], this._touchStartPositions[1]);
                        float pinchDistance = Vector2.Distance(GetViewportInputPos(0), GetViewportInputPos(1));
                        // Fingers moving apart make pinchDistance larger and the distance smaller;
                        // the change is per frame because the stored positions are replaced below.
                        this.currentDistance += (prevPinchDistance - pinchDistance) * zoomSpeed * targetHeight;
                        this.currentDistance = Mathf.Clamp(this.currentDistance, this.minDist, this.maxDist);
                        this._touchStartPositions[0] = GetViewportInputPos(0);
                        this._touchStartPositions[1] = GetViewportInputPos(1);
                    }
                    else if (this._checkingOutLevel)
                    {
                        //MOVE THE CAMERA
                        Vector3 dp = (Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position - (Vector2)this._mousePosLastFrame)) * panSpeed;
                        dp *= targetHeight;
                        this._target.x -= dp.x;
                        this._target.z -= dp.y;
                        this._target.y = LevelManager.instance.player.transform.position.y;

                        this._target.x = Mathf.Clamp(this._target.x, LevelManager.instance.level.bounds.min.x, LevelManager.instance.level.bounds.max.x);
                        this._target.z = Mathf.Clamp(this._target.z, LevelManager.instance.level.bounds.min.z, LevelManager.instance.level.bounds.max.z);
                    }
                }

                if (Input.touchCount > 0)
                {
                    this._mousePosLastFrame = Input.GetTouch(0).position;
                }
                else
                {
                    // Re-arms the double tap once every finger is off.
                    this._tapZoomDone = false;
                }
            }
        }

        if (LevelManager.instance.player.dragging)
        {
            // The band is 10% of height at top and bottom and 10% of width at the sides; e.g. on
            // 1920 by 1080 that is 108 and 192 pixels.
            int borderHorThreshold = (int)(Screen.height * 0.1f);
            int borderVerThreshold = (int)(Screen.width * 0.1f);

            Vector3 mousePos = Input.mousePosition;

            if (mousePos.x < borderVerThreshold ||
                mousePos.y < borderHorThreshold ||
                mousePos.x > Screen.width - borderVerThreshold ||
                mousePos.y > Screen.height - borderHorThreshold)
            {
                // Zooms out 10 units per second, up to maxDist, while the dragged pointer is in
                // the band.
                currentDistance = Mathf.Min(maxDist, currentDistance + (10.0f * Time.deltaTime));
            }
        }

        Player player = LevelManager.instance.player;
        if (player != null && player.rigidbody != null)
        {
            // A moving player overrides any pan by putting the target on the player.
            if (player.IsMoving())
            {
                this._target = player.transform.position;
            }
        }
    }

    void LateUpdate()
    {
        // Runs after Update's easing, so the offset shows this frame and next frame's ease pulls
        // the camera back; e.g. amount 0.5 and percentage 0.4 allow up to 0.2 units on x and z.
        if (this._shakeThisFrame)
        {
            float maxShakeOffset = this.shakeAmount * this._shakePercentage;
            Vector3 shakeOffset = new Vector3(UnityEngine.Random.Range(-maxShakeOffset, maxShakeOffset), 0, UnityEngine.Random.Range(-maxShakeOffset, maxShakeOffset));
            transform.position += shakeOffset;
            this._shakeThisFrame = false;
        }   
    }

    /// <summary>
    /// Returns viewport coordinates from 0 to 1.
    /// </summary>
    static Vector2 GetViewportInputPos(int touchIndex)
    {
        return Camera.main.ScreenToViewportPoint(Input.GetTouch(touchIndex).position);
    }
    
    Vector3 GetTargetPositionWithOffset()
    {
        // Point currentDistance behind _target along the camera's backward axis, so the target
        // sits at the view centre at that distance.
        return (transform.rotation * new Vector3(0, 0, -currentDistance)) + this._target;
    }

    IEnumerator DoLevelRoundTrip(Action doAfter)
    {
        // Makes Update's easing snap, so the camera sticks to the spline target until _startDone
        // lets Update lower the speed again.
        this.followSpeed = 1000.0f;

        CurvySpline spline = LevelManager.instance.level.cameraSpline;
        if (spline) 
        {
            float tf = 0.0f;
            float dist = 0.0f;
            this._target = spline.InterpolateByDistance(dist);

            transform.position = GetTargetPositionWithOffset();

            yield return new WaitForSeconds(1.0f);

            // Walks the spline by distance at beginningFollowSpeed per second until its TF reaches
            // 1 or the left mouse button is held; tf lags one step because it is read before dist
            // grows.
            while (tf < 1.0f)
            {
                this._target = spline.InterpolateByDistance(dist);
                tf = spline.DistanceToTF(dist);
                dist += beginningFollowSpeed * Time.deltaTime;
                if (Input.GetMouseButton(0))
                    break;
                yield return new WaitForEndOfFrame();
            }

            this._target = LevelManager.instance.player.transform.position;
            this.currentDistance = startDist;

            yield return new WaitForSeconds(0.5f);

            this._startDone = true;
        }

        Bounds levelBounds = LevelManager.instance.level.bounds;
        Vector3 levelSize = levelBounds.size;
        // Distance at which the vertical view covers distScalingAtBeginning of the level's z
        // depth; e.g. depth 40, factor 0.5 and a 60 degree field of view give about 17.3, raised
        // to 35 by the clamp.
        currentDistance = (levelSize.z * this.distScalingAtBeginning * 0.5f) / Mathf.Tan (_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        currentDistance = Mathf.Clamp(currentDistance, minDistBeginning, maxDist);

        float playerZ = LevelManager.instance.player.transform.position.z;
        // Shifts the target away from the nearer z edge, toward the larger part of the level in
        // front of or behind the player.
        if (Mathf.Abs(playerZ - levelBounds.min.z) > Mathf.Abs(playerZ - levelBounds.max.z))
        {
            this._target.z -= beginningTargetOffset;
        }
        else
        {
            this._target.z += beginningTargetOffset;
        }

        doAfter();
    }

    IEnumerator EndRoutine()
    {
        Vector3 beforePos = transform.position;
        Quaternion beforeRot = transform.rotation;

        Vector3 euler = transform.rotation.eulerAngles;
        // Orbits until the level is unloaded, stops being ended or loses its player, then puts the
        // camera back where it was.
        while (LevelManager.IsLoaded() && LevelManager.instance.hasEnded && LevelManager.instance.player != null)
        {
            // The yaw rate is endRotationSpeed squared in degrees per second; the default 2 gives
            // 4.
            euler.y += this.endRotationSpeed * Time.deltaTime * this.endRotationSpeed;
            Quaternion rot = Quaternion.Euler(euler);
            Vector3 pos = (rot * new Vector3(0, 0, -currentDistance)) + LevelManager.instance.player.transform.position;
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * followSpeed);
            transform.LookAt(LevelManager.instance.player.transform);
            yield return new WaitForEndOfFrame();
        }

        this._endRoutineStarted = false;
        transform.position = beforePos;
        transform.rotation = beforeRot;
    }
}
