/*
 * Keeps a child camera behind and above its parent transform, moving it only when the followed
 * point moves, and adds a random shake and a timed field-of-view change on top. Start reads the
 * camera's starting offset, which may first be loaded from the Constants table, and splits it into
 * a height and a horizontal distance. LateUpdate removes last frame's shake, repositions the
 * camera through UpdateCurrentPosition when needed, then adds the current shake and steps the FOV.
 * Shake, Dash and Slide are the external triggers.
 */
using CsvDataManager;
using UnityEngine;
using System.Collections;

public class PlayerCamera : MonoBehaviour {
    private const string LAYER_CULL_GROUND = "CullGround";
    /// <summary>
    /// Smoothing offsets smaller than this snap to zero.
    /// </summary>
    private const float OFFSET_THRESHOLD = 0.01f;

	public Transform viewPoint;

	public bool useExternalCameraPosition = true;
	public float heightDamping = 10.0f;
	public bool useHeightSmooth = false;
	private float rotationDamping = 10.0f;
	private bool useRotationSmooth;
	public bool useShake = true;
	public float shakeMagnitude = 0.1f;
	public float shakeDuration = 1.0f;
	public float dashFov = 10.0f;
	public float slideHeight = -3.0f;
	public float objectsCullDistance = 250.0f;

	[HideInInspector]
	public bool smoothEnable = true;
	private bool slide = false;

	private Transform player;
	private float distanceFromPlayer;
	private float cameraHeight;
	private PointWithOrientation oldPlayerPosition;
	private float rotationOffset;
	private float heightOffset;
	private Vector3 shakeOffset;
	private Vector3 appliedShakeOffset;
	private float yVelocity;
	private float defaultFov;
	private float destinationFov;
	private float deltaFov;
	/// <summary>
	/// Time summed since the camera last moved; LateUpdate passes it to UpdateCurrentPosition and
	/// then resets it.
	/// </summary>
	private float fixedDeltaTime;

	void Start() {
        if (useExternalCameraPosition) {
            InitParamsFromExternalData();
        }

		// Example: a local position of (0, 2, -5) gives cameraHeight 2 and distanceFromPlayer 5.
		// Any x offset also adds to the distance.
		Vector3 localPos = transform.localPosition;
        cameraHeight = localPos.y;
        localPos.y = 0.0f;
		distanceFromPlayer = localPos.magnitude;

		// The camera must be parented to the object it follows.
		player = transform.parent;
		oldPlayerPosition = new PointWithOrientation(player.position, player.rotation);
		rotationOffset = 0.0f;
		heightOffset = 0.0f;
		shakeOffset = Vector3.zero;
		defaultFov = camera.fieldOfView;

		SetCullDistance();

		// A zero delta places the camera at once, with no easing.
		UpdateCurrentPosition(0.0f);
    }

    private void InitParamsFromExternalData() {
        // This runs before Start reads transform.localPosition, so these values become the follow
        // offset. Each position value is scaled by 0.001, so 2500 becomes 2.5 units.
        camera.fieldOfView = SingletonWithoutMono<Constants>.Instance.Get("CAMERA_FOV");
        Vector3 localPos = Vector3.zero;
        localPos.x = SingletonWithoutMono<Constants>.Instance.Get("CAMERA_POSITION_X_MUL_1000") * 0.001f;
        localPos.y = SingletonWithoutMono<Constants>.Instance.Get("CAMERA_POSITION_Y_MUL_1000") * 0.001f;
        localPos.z = SingletonWithoutMono<Constants>.Instance.Get("CAMERA_POSITION_Z_MUL_1000") * 0.001f;
        camera.transform.localPosition = localPos;
        slideHeight = SingletonWithoutMono<Constants>.Instance.Get("CAMERA_SLIDE_HEIGHT_MUL_1000") * 0.001f;
    }

    private void SetCullDistance() {
        int cullLayer = LayerMask.NameToLayer(LAYER_CULL_GROUND);
        // A zero entry makes a layer use the far clip plane, so only CullGround keeps it. If that
        // layer does not exist, NameToLayer gives -1 and every layer gets objectsCullDistance.
        float[] distances = new float[32];
        for (int i = 0; i < distances.Length; i++) {
            if (i != cullLayer) {
                distances[i] = objectsCullDistance;
            }
        }
        camera.layerCullDistances = distances;
    }

	private Vector3 playerPosition {
		get {
			if (slide) {
				return player.position + Vector3.up * slideHeight;
			}
			
			return player.position;
		}
	}

	void FixedUpdate() {
		fixedDeltaTime += Time.deltaTime;
	}

	void LateUpdate() {
		transform.localPosition -= appliedShakeOffset;
		// Because this uses playerPosition, toggling Slide counts as movement and triggers a
		// reposition.
		if (oldPlayerPosition.GetPosition() != playerPosition) {
			UpdateCurrentPosition(fixedDeltaTime);

			oldPlayerPosition.SetPosition(playerPosition);
			oldPlayerPosition.SetOrientation(player.rotation);
			fixedDeltaTime = 0.0f;
		}

		// The shake offset is added on top of the followed position every frame, and the last
		// frame's offset is taken off first, so it does not add up while the player stands still.
		appliedShakeOffset = shakeOffset;
		transform.localPosition += shakeOffset;
		UpdateFov(Time.deltaTime);
	}

	private void UpdateCurrentPosition(float deltaTime) {
		Vector3 localPos;
		if (useRotationSmooth) {
			localPos = SmoothFollowRotation(deltaTime);
		} else {
			localPos = (player.rotation * Vector3.back) * distanceFromPlayer;
		}

		float height;
		if (useHeightSmooth) {
			height = SmoothFollowHeight(deltaTime);
		} else {
			height = 0.0f;
		}
		
		Vector3 pos = playerPosition;
		pos.y += height;
		pos += localPos;
		// cameraHeight follows the player's up axis and tilts with it; the smoothed height term
		// only shifts world y.
		pos += player.rotation * Vector3.up * cameraHeight;
		
		transform.position = pos;
		transform.LookAt(viewPoint);
	}

	private Vector3 SmoothFollowRotation(float deltaTime) {
		if (Mathf.Abs(rotationOffset) < OFFSET_THRESHOLD) {
			rotationOffset = 0.0f;
			
			if (!smoothEnable) {
				return (player.rotation * Vector3.back) * distanceFromPlayer;
			}
		}
		
		if (smoothEnable) {
            // Subtracting the yaw change keeps the camera at its old world direction at first. A
            // 30 degree turn adds -30 to the offset.
            rotationOffset -= player.rotation.eulerAngles.y - oldPlayerPosition.GetOrientation().eulerAngles.y;
		}
		rotationOffset = Mathf.LerpAngle(rotationOffset, 0.0f, rotationDamping );
		
		Vector3 backwards = player.rotation * Vector3.back;
		backwards = Quaternion.Euler(0.0f, rotationOffset, 0.0f) * backwards;
		return backwards * distanceFromPlayer;
	}

	private float SmoothFollowHeight(float deltaTime) {
		if (Mathf.Abs(heightOffset) < OFFSET_THRESHOLD) {
			heightOffset = 0.0f;

			if (!smoothEnable) {
				return 0.0f;
			}
		}
		
		if (smoothEnable) {
			// A 1 unit rise makes heightOffset -1, holding the camera at its old height.
			// SmoothDamp then eases it to zero over roughly 1/heightDamping seconds, at most 100
			// units per second.
			heightOffset -= playerPosition.y - oldPlayerPosition.GetPosition().y;
		}
		
		if (heightOffset != 0.0f) {
			heightOffset = Mathf.SmoothDamp(heightOffset, 0.0f, ref yVelocity, 1.0f / heightDamping, 100.0f, deltaTime);
		}
		return heightOffset;
	}

	public void Shake(float shakeDuration = -1) {
		if (!useShake) {
			return;
		}

		// A negative argument means the inspector duration is used.
		if (shakeDuration < 0) {
			shakeDuration = this.shakeDuration;
		}

		StartCoroutine(ShakeLoop(shakeDuration));
	}

	private IEnumerator ShakeLoop(float shakeDuration) {
		float elapsed = 0.0f;
		while (elapsed < shakeDuration) {
			// Paused frames add no time and keep the last offset.
			if (!GenericSingleton<GamePlayManager>.Instance.IsPaused()) {
				elapsed += Time.deltaTime;
				float percentComplete = elapsed / shakeDuration;
				// The damper stays at 1 for the first three quarters, then falls linearly to 0. At
				// 90% elapsed it is 1 - (3.6 - 3) = 0.4.
				float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
                              
				float x = Random.value * 2.0f - 1.0f;
				float y = Random.value * 2.0f - 1.0f;
				x *= shakeMagnitude * damper;
				y *= shakeMagnitude * damper;

				shakeOffset.x = x;
				shakeOffset.y = y;
			}
			yield return null;
		}
		
		shakeOffset = Vector3.zero;
	}

	public void Slide(bool activate) {
		slide = activate;
	}
	
	public void Dash(bool activate, float duration) {
		if (duration <= 0.0f) {
			return;
		}

		// Deactivating returns to defaultFov, the FOV read in Start.
		SetDestinationFov(defaultFov + (activate ? dashFov : 0.0f), duration);
	}

	private void SetDestinationFov(float fov, float duration) {
		destinationFov = fov;
		// The rate is measured from the current FOV, so a change that starts mid-transition still
		// ends after duration. For example, 60 to 70 over 0.5 s gives 20 per second.
		deltaFov = (destinationFov - camera.fieldOfView) / duration;
	}

	private void UpdateFov(float deltaTime) {
		if (deltaFov == 0.0f) {
			return;
		}

		camera.fieldOfView = camera.fieldOfView + deltaFov * deltaTime;
		// An overshoot snaps to the target and sets deltaFov to zero, which marks the FOV as idle.
		if ((deltaFov < 0.0f && camera.fieldOfView < destinationFov) || (deltaFov > 0.0f && camera.fieldOfView > destinationFov)) {
			camera.fieldOfView = destinationFov;
			deltaFov = 0.0f;
		}
	}
}
