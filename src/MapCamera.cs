using UnityEngine;

/// <summary>
/// A script for controlling the Camera on the main menu.
/// </summary>
public class MapCamera : MonoBehaviour
{
    /// <summary>
    /// The map camera of the loaded main menu.
    /// </summary>
    public static MapCamera instance;


    /// <summary>
    /// Speed the camera will lerp to its desired position at the beginning.
    /// </summary>
    public float beginningFollowSpeed = 10f;

    /// <summary>
    /// Max speed the camera will follow.
    /// </summary>
    public float maxFollowSpeed = 15f;

    /// <summary>
    /// Min speed the camera will follow.
    /// </summary>
    public float minFollowSpeed = 5f;

    /// <summary>
    /// Speed the camera will lerp to its desired position.
    /// </summary>
    public float followSpeed;

    /// <summary>
    /// Minimum distance from center.
    /// </summary>
    public float minDist = 10f;

    /// <summary>
    /// Maximum distance from center.
    /// </summary>
    public float maxDist = 50f;

    /// <summary>
    /// Maximum zoom speed (near center).
    /// </summary>
    public float maxZoomSpeed = 10f;

    /// <summary>
    /// Minimum zoom speed (far from center).
    /// </summary>
	public float minZoomSpeed = 5f;

    /// <summary>
    /// Maximum amount the camera can move when controlling it.
    /// </summary>
	public float maxPanSpeed = 10f;

    /// <summary>
    /// Minimum amount camera can move when controlling it.
    /// </summary>
	public float minPanSpeed = 2f;

    /// <summary>
    /// The speed that the camera will rotate to after the end of the Level (Beautiful Rotation)
    /// </summary>
    public float endRotationSpeed = 2f;

    /// <summary>
    /// The speed that the camera will zoom.
    /// </summary>
    public float zoomSpeed; 

    /// <summary>
    /// The speed the camera will pan.
    /// </summary>
    public float panSpeed;

    /// <summary>
    /// Current distance from the center point (i.e. zoom amount).
    /// </summary>
    public float currentDistance;

    /// <summary>
    /// The original rotation of the camera.
    /// </summary>
    private Quaternion _originalRotation;

    /// <summary>
    /// Whether or not the user is zooming.
    /// </summary>
	private bool _zooming;
    
    /// <summary>
    /// Whether or not the user is checking out the level by panning.
    /// </summary>
    private bool _checkingOutLevel;
	
    /// <summary>
    /// Whether or not the end routine has started
    /// </summary>
	private bool _endRoutineStarted;

    /// <summary>
    /// Current target position.
    /// </summary>
    private Vector3 _target;

	/// <summary>
	/// Saved mouse position from last frame.
	/// </summary>
	private Vector3 _mousePosLastFrame;

	/// <summary>
	/// Starting touch positions for mobile. Only first two are used.
	/// </summary>
	private Vector2[] _touchStartPositions;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Moves the camera's target along z, for example onto a level button.
    /// </summary>
    public void SetTargetZ(float z)
    {
        _target.z = z;
    }

    /// <summary>
    /// Logic for the camera
    /// </summary>
    void Update()
    {
        // Calculate lerp amount from 0 to 1 based on the distance from the center.
        float t = (currentDistance - minDist) / (maxDist - minDist);

        // Interpolate between our min and max follow speeds.
        followSpeed = Mathf.Lerp(maxFollowSpeed, minFollowSpeed, t);

        // Interpolate between our min and max pan speed.
        panSpeed = Mathf.Lerp(minPanSpeed, maxPanSpeed, t);

        // Get the point at which the camera should be (pretending that the camera is centered)
        Vector3 newPos = transform.rotation * new Vector3(0, 0, -currentDistance) + _target;

        // Lerp to our position.
        transform.position = Vector3.Lerp(transform.position, newPos, followSpeed * Time.deltaTime);

        // Check out the level when the user left clicks / swipes
        // If we are in the editor...
        if (Application.isEditor)
        {
            // If the left mouse button is being pressed, check out the level
            if (Input.GetMouseButton(0))
            {
                // Holding the left mouse button means the user is panning.
                _checkingOutLevel = true;

                // Get the screen pan amount, normalize it below to make it indifferent of screen size
                Vector3 screenPan = GetComponent<Camera>().ScreenToViewportPoint(_mousePosLastFrame - Input.mousePosition) * panSpeed;

                // The delta is last position minus current, so the target moves opposite to the
                // drag. Viewport units make the pan the same on any screen size. Viewport y drives
                // world z.
                _target.x += screenPan.x;
                _target.z += screenPan.y;
            }
            else
            {
                _checkingOutLevel = false;
            }
            
            // The position is stored even when the button is up, so the first held frame measures
            // from the previous frame rather than an old press.
            _mousePosLastFrame = Input.mousePosition;
        }
        else
        {
            // Otherwise we are on a mobile platform...
            if (!_checkingOutLevel && Input.touchCount == 1)
            {
                // If we just began, start checking out the level
                _checkingOutLevel = true;
            }
			else if (_checkingOutLevel && Input.touchCount == 0)
			{
				// Else if we WERE doing some swipings but the fingers are now up, we're done!
				_checkingOutLevel = false;
			}

            // Panning starts only with exactly one touch, but it continues while any touch
            // remains, always following touches[0].
            if (_checkingOutLevel)
            {
                // Limits the movement speed of the camera
                Vector3 screenPan = Camera.main.ScreenToViewportPoint(Input.touches[0].deltaPosition) * panSpeed;

                // A touch deltaPosition is current minus previous, so subtracting gives the same
                // opposite-to-drag motion as the mouse path.
                _target.x -= screenPan.x;
                _target.z -= screenPan.y;
            }

        }
    }

	/// <summary>
    /// Retrieves the viewport position of a touch by the touch index from the Input.touches array.
	/// </summary>
	/// <param name="touchIndex">Touch index from Input.</param>
	/// <returns>Viewport position of the touch, from 0 to 1.</returns>
    static Vector2 GetViewportInputPos(int touchIndex)
    {
        return Camera.main.ScreenToViewportPoint(Input.touches[touchIndex].position);
    }

}
