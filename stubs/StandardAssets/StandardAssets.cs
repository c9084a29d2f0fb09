// Stand-in for Unity's Standard Assets used by the game: the car controller (global namespace, as the project's
// copy had it), the camera wall-clip guard and the legacy image-effect base classes.
using UnityEngine;

/// <summary>Drives a car or boat: accelerates along its forward axis, steers, brakes, and stops when told.</summary>
public class CarController : MonoBehaviour
{
	public float MaxSteerAngle = 25f;
	public float TopSpeed = 40f;
	public float Acceleration = 8f;
	public bool IsActuallyBoat;
	public float CurrentSteerAngle { get; private set; }
	public float AccelInput { get; private set; }
	public float BrakeInput { get; private set; }
	bool moving;
	Rigidbody rb;

	void Awake() { rb = GetComponent<Rigidbody>(); }

	public void Move(float steering, float accel, float footbrake, float handbrake)
	{
		steering = Mathf.Clamp(steering, -1f, 1f);
		AccelInput = accel = Mathf.Clamp(accel, 0f, 1f);
		BrakeInput = footbrake = -1f * Mathf.Clamp(footbrake, -1f, 0f);
		handbrake = Mathf.Clamp(handbrake, 0f, 1f);
		CurrentSteerAngle = steering * MaxSteerAngle;
		if (!moving || rb == null) return;
		float dt = Time.deltaTime;
		Vector3 fwd = transform.forward;
		float speed = Vector3.Dot(rb.velocity, fwd);
		speed += (accel - footbrake) * Acceleration * dt;
		if (handbrake > 0f) speed = Mathf.MoveTowards(speed, 0f, Acceleration * 2f * dt);
		if (accel == 0f && footbrake == 0f) speed = Mathf.MoveTowards(speed, 0f, Acceleration * 0.25f * dt);
		speed = Mathf.Clamp(speed, -TopSpeed * 0.3f, TopSpeed);
		if (Mathf.Abs(speed) > 0.1f) transform.Rotate(0f, CurrentSteerAngle * dt * Mathf.Sign(speed), 0f);
		Vector3 v = transform.forward * speed;
		v.y = rb.velocity.y;
		rb.velocity = v;
	}

	public void startMove() { moving = true; if (rb != null) rb.isKinematic = false; }
	public void stopMove()
	{
		moving = false;
		if (rb != null) { rb.velocity = Vector3.zero; rb.angularVelocity = Vector3.zero; }
	}
}

/// <summary>Keeps the camera in front of walls between it and the pivot it looks at.</summary>
public class ProtectCameraFromWallClip : MonoBehaviour
{
	public Transform pivot;
	public float sphereCastRadius = 0.1f, closestDistance = 0.5f;
	public bool protecting { get; private set; }
	public string dontClipTag = "Player";

	void LateUpdate()
	{
		if (pivot == null) return;
		Vector3 dir = transform.position - pivot.position;
		float dist = dir.magnitude;
		protecting = false;
		if (dist < 1e-4f) return;
		foreach (RaycastHit hit in Physics.RaycastAll(pivot.position, dir, dist))
		{
			if (hit.collider.CompareTag(dontClipTag) || hit.collider.transform.IsChildOf(pivot.root)) continue;
			transform.position = pivot.position + dir.normalized * Mathf.Max(closestDistance, hit.distance - sphereCastRadius);
			protecting = true;
			break;
		}
	}
}

/// <summary>Base of the legacy image effects: holds the shader and makes its material.</summary>
[RequireComponent(typeof(Camera))]
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material m_Material;

	protected virtual void Start()
	{
		if (shader == null || !shader.isSupported) enabled = false;
	}

	protected Material material
	{
		get
		{
			if (m_Material == null) { m_Material = new Material(shader); m_Material.hideFlags = HideFlags.HideAndDontSave; }
			return m_Material;
		}
	}

	protected virtual void OnDisable()
	{
		if (m_Material) DestroyImmediate(m_Material);
	}
}

public static class ImageEffects
{
	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
	{
		material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
		material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
		Graphics.Blit(source, destination, material);
	}
}
