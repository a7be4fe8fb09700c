/*
 * Tilts and shifts a set of camera transforms around their starting positions according to a
 * smoothed two-axis input, which gives a parallax look. Start records each camera's world
 * position. Each Update then rebuilds the rotation and re-applies a local offset from that stored
 * position, so motion never accumulates. The input target is eased by the two SetInputVector
 * methods, which an outside controller calls every frame. In the editor, gizmos outline the first
 * camera's orthographic volume, and a load flag lets other code request this comic's textures only
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

[AddComponentMenu("Northwind Games/Comic/Camera of the Comic")]
public class CameraComicControl : MonoBehaviour
{
	public Transform[] Cameras;
	
	public float MaximumDegrees = 5.0f;
	public float Displacement = 1.0f;
	public Vector2 Multiplier = Vector2.one;

	private Vector2 _inputVector = Vector2.zero;

	public bool ShowGizmos = true;

	// Optimizing stuff
	private Vector3[] _offsets;
	private Camera _camGizmos;
	[Header("Optimizing Stuff")]
	public MeshRenderer[] Textures;
	private bool _isLoaded = false;

	void Start ()
	{
		// Update indexes _offsets per camera, so Start must have run before the first Update.
		_offsets = new Vector3[Cameras.Length];
		for (int i = 0; i < _offsets.Length; ++i) { _offsets[i] = Cameras[i].position; }
	}

	void Update ()
	{
		float h = _inputVector.x;
		float v = _inputVector.y;

		h *= Multiplier.x;
		v *= Multiplier.y;

		for (int i = 0; i < Cameras.Length; ++i)
		{
			// Rotation is rebuilt rather than accumulated: with v = 0.5 and MaximumDegrees 5 the
			// pitch is exactly 2.5 degrees.
			Cameras[i].rotation = Quaternion.Euler(v * MaximumDegrees, h * MaximumDegrees, 0);
			// Restoring the stored position first makes the following Translate an absolute
			// offset: with h = 0.4 and Displacement 1 the camera sits 0.4 units along its local
			// -x.
			Cameras[i].position = _offsets[i];
			Cameras[i].Translate(new Vector3(h * -Displacement, v * Displacement, 0.0f), Space.Self);
		}
	}

	public void SetInputVectorHorizontal(float h)
	{
		// Mathf.Lerp clamps t to 0..1, so each call covers a fraction of the remaining gap (about
		// 3.3% at 60 fps) and the value eases toward h.
		_inputVector.x = Mathf.Lerp(_inputVector.x, h, Time.deltaTime * 2.0f);
	}
	public void SetInputVectorVertical(float v)
	{
		_inputVector.y = Mathf.Lerp(_inputVector.y, v, Time.deltaTime * 2.0f);
	}

	private void OnDrawGizmos()
	{
		if (_camGizmos == null)
		{
			// The Camera component comes from the first transform; without one nothing is drawn.
			if (Cameras.Length > 0) { _camGizmos = Cameras[0].GetComponent<Camera>(); }
			if (_camGizmos == null) { return; }
		}

		if (ShowGizmos)
		{
			Color c = new Color(0.0f, 0.0f, 1.0f, 0.5f);
			// Blue box uses a fixed half-height of 10.8, the red one the camera's own
			// orthographicSize.
			DrawOrtCamera(Cameras[0].position, Cameras[0].rotation, 10.8f, c);

			c = new Color(1.0f, 0.0f, 0.0f, 0.5f);
			DrawOrtCamera(Cameras[0].position, Cameras[0].rotation, c);
		}
	}

	private void DrawOrtCamera(Vector3 pos, Quaternion rot, Color c)
	{
		Gizmos.color = c;
		// Width is 2 × size × aspect and height 2 × size, for example 16 × 10 for size 5 and
		// aspect 1.6; the centre is pushed along world z by near plane plus half the depth.
		Vector3 size = new Vector3(_camGizmos.orthographicSize * _camGizmos.aspect * 2.0f, _camGizmos.orthographicSize * 2.0f, _camGizmos.farClipPlane - _camGizmos.nearClipPlane);
		pos.z += (size.z / 2) + _camGizmos.nearClipPlane;
		Gizmos.DrawWireCube(pos, size);
	}

	private void DrawOrtCamera(Vector3 pos, Quaternion rot, float s, Color c)
	{
		Gizmos.color = c;
		Vector3 size = new Vector3(s * _camGizmos.aspect * 2.0f, s * 2.0f, _camGizmos.farClipPlane - _camGizmos.nearClipPlane);
		pos.z += (size.z / 2) + _camGizmos.nearClipPlane;
		Gizmos.DrawWireCube(pos, size);
	}

	private void DrawPersCamera(Vector3 pos, Quaternion rot, Color c)
	{
		// defining frustum's orientation
		Gizmos.color = c;
		// Scaling x by aspect makes the unit-aspect frustum match the camera's width.
		Gizmos.matrix = Matrix4x4.TRS(pos, rot, new Vector3(_camGizmos.aspect, 1.0f, 1.0f));
		Gizmos.DrawFrustum(Vector3.zero, _camGizmos.fieldOfView, _camGizmos.farClipPlane, _camGizmos.nearClipPlane, 1);
	}

	/// <summary>
	/// Set after the transition controller issues this comic's texture requests, so they are not
	/// repeated.
	/// </summary>
	public void SetLoaded() { _isLoaded = true; }
	public bool IsLoaded() { return _isLoaded; }
}
