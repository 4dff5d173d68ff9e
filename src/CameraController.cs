using UnityEngine;

public class CameraController : MonoBehaviour
{
	//Distance from edge of screen where mouse will pan (if enabled)
	public float panBorderThickness = 10;
	public Vector2 panLimit;

	//How fast camera can pan
	public float panSpeed = 5;

	//How fast camera can zoom
	public float scrollSpeed = 3;
	/// <summary>
	/// Target height the camera eases toward; it starts at the camera's height in Start.
	/// </summary>
	private float zoomYAxis;

	public float zoomSpeed = 3;
	public Vector2 zoomClamp = new Vector2(67.2579f, 80.0f);

	//Will the mouse screen edge function pan the camera?
	public bool disableMouse;

	//If the camera is zoomed too close stop panning
	public bool tooClose;
	public float overrideYZoom;

    public float rotateSpeed = 3f;

	public Ray ray;
	public RaycastHit hit;

    void Start()
    {
		zoomYAxis = transform.position.y;
    }

	void Update()
	{
		// Pan and zoom run before StayOnGround, so the tooClose flag used by ScrollCamera is from
		// the previous frame.
		PanCamera();
		RotateCamera();
		ScrollCamera();
		StayOnGround();
	}

	void RotateCamera()
	{
		// Rotation only works in unit mode, since building mode uses mouse movement to turn the
		// building.
		if (Input.GetKey(KeyCode.Mouse2) && GameManager.Instance.selector.mode == Selector.SelectionMode.Unit)
			transform.Rotate(new Vector3(0, Input.GetAxis("Mouse X"), 0) * Time.deltaTime * rotateSpeed, Space.World);
	}

    void ScrollCamera()
	{
		// While tooClose, the camera snaps to overrideYZoom and scroll input is ignored.
		if(tooClose)
		{
			//Makes camera can't zoom closer
			transform.position = new Vector3(transform.position.x, overrideYZoom, transform.position.z);
			return;
		}
		else 
		{
			// Scrolling up lowers the camera; the clamp keeps the target within zoomClamp, for
			// example 67.26 to 80.
			zoomYAxis -= Input.GetAxis("Mouse ScrollWheel") * (Time.deltaTime * scrollSpeed);
			zoomYAxis = Mathf.Clamp(zoomYAxis, zoomClamp.x, zoomClamp.y);

			transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, zoomYAxis, transform.position.z), Time.deltaTime * zoomSpeed);
		}
	}

	void StayOnGround()
	{
		//create a ray cast from the camera position pointing down
		ray.origin = transform.position;
		ray.direction = Vector3.down;

		//draw invisible ray cast/vector
		Debug.DrawRay(ray.origin, ray.direction * 20f, Color.cyan);

		if (Physics.Raycast(ray, out hit))
		{
			// Within 2 units of the ground, the camera is held 2.2 units above the hit point so it
			// cannot sink into terrain.
			if(zoomYAxis - hit.point.y < 2.0f)
			{
				overrideYZoom = hit.point.y + 2.2f;
				tooClose = true;
			}
			else
			{
				tooClose = false;
			}
		}
	}

	void PanCamera()
	{
		Vector3 pos = transform.position;
		Vector3 direction = Vector3.zero;

		float speed = panSpeed;

		if (Input.GetKey(KeyCode.LeftShift))
			speed *= 2;

		//Moves camera position based on mouses position on screen
		if (Input.GetKey(KeyCode.W) || (Input.mousePosition.y >= Screen.height - panBorderThickness && !disableMouse))
			direction += transform.forward;

		if (Input.GetKey(KeyCode.S) || (Input.mousePosition.y <= panBorderThickness && !disableMouse))
			direction -= transform.forward;

		if (Input.GetKey(KeyCode.D) || (Input.mousePosition.x >= Screen.width - panBorderThickness && !disableMouse))
			direction += transform.right;

		if (Input.GetKey(KeyCode.A) || (Input.mousePosition.x <= panBorderThickness && !disableMouse))
			direction -= transform.right;

		//Limits camera so you don't get lost
		pos += direction;
		pos.x = Mathf.Clamp(pos.x, -panLimit.x, panLimit.x);
		pos.z = Mathf.Clamp(pos.z, -panLimit.y, panLimit.y);

		//Pan camera
		transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * speed);
	}
}
