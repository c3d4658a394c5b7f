/*
 * Moves the camera in each LateUpdate. It eases toward cameraFollowTransform, adding offsetX and
 * offsetY when that transform belongs to the player. It then adds a recoil offset and a
 * Perlin-noise shake, both fed by Shake. The offset and the shake decay toward zero every frame,
 * so repeated Shake calls stack and then fade.
 */
using UnityEngine;

public class CameraManager : Singleton<CameraManager> {

    [HideInInspector]
	public Transform cameraFollowTransform;                             // The camera will follow this transform if it's not null

    [Header("Camera offset")]
    public float offsetX = 3;
    public float offsetY = 2;

    [Header("Camera settings")]
    [Tooltip("How much the camera is offset from the player")]
    [Space(2)]
    public float cameraOffset;

    [Tooltip("How big camera recoil shooting causes")]
    public float cameraRecoil;

    [Tooltip("How much the camera shakes when someone shoots (including enemies)")]
    public float cameraShootShake;

    [Tooltip("How fast the camera shakes")]
    public float cameraShakeFrequency;

    [Tooltip("How fast the camera shake amplitude is reduced")]
    public float cameraShakeDampening;

    [Tooltip("How much the camera shakes when something explodes (or bullet hits ground)")]
    public float cameraShakeExplosion;

    /// <summary>
    /// The fraction of the remaining gap closed each frame. A value of 0.5 halves the distance
    /// every frame, so the follow speed depends on frame rate.
    /// </summary>
    public float followSpeed = 0.5f;

	Vector2 m_CameraOffset;                                             // Camera offset from the player (recoil)
	Vector2 m_CameraShake;                                              // How much the camera is currently shaking
	Vehicle m_Player;
	// Use this for initialization
	void Start () {
		m_CameraShake = Vector2.zero;
		m_CameraOffset = Vector2.zero;
	}

	private void LateUpdate()
	{
		m_Player = Singleton<GameManager>.Instance.player;

        Vector2 newCameraPos = Vector2.zero;

        if (cameraFollowTransform != null)
        {
            float offsetPlayerX = 0;
            float offsetPlayerY = 0;

            if (m_Player != null && cameraFollowTransform != null && cameraFollowTransform == m_Player.transform)
            {
                offsetPlayerX = offsetX;
                offsetPlayerY = offsetY;
            }

            // For example, camera x 0, target x 10, offsetX 3 and followSpeed 0.5 give a new x of
            // 6.5.
            newCameraPos.x = Mathf.Lerp(transform.position.x, cameraFollowTransform.position.x + offsetPlayerX, followSpeed);
            newCameraPos.y = Mathf.Lerp(transform.position.y, cameraFollowTransform.position.y + offsetPlayerY, followSpeed);
        }

        newCameraPos += m_CameraOffset;

        // Add shake
        newCameraPos.x += m_CameraShake.x * Mathf.PerlinNoise(Time.time * cameraShakeFrequency, 0);
        // PerlinNoise returns roughly 0 to 1, so the shake pushes the camera along the sign of the
        // shake vector rather than both ways.
        newCameraPos.y += m_CameraShake.y * Mathf.PerlinNoise(0, Time.time * cameraShakeFrequency);

        if (cameraFollowTransform)
        {
            transform.position = new Vector3(newCameraPos.x, newCameraPos.y, -1);
        }
        else
        {
            // With no target, newCameraPos began at zero, so the offset and shake are added to the
            // current position each frame and the camera drifts until they decay.
            transform.position += new Vector3(newCameraPos.x, newCameraPos.y, 0);
        }
        // Reduce shake amplitude over time
        m_CameraShake = Vector2.Lerp(m_CameraShake, Vector2.zero, cameraShakeDampening);
        m_CameraOffset = Vector2.Lerp(m_CameraOffset, Vector2.zero, cameraShakeDampening);
    }

	// When something is shot so much as a stone is thrown, we need to shake the camera a little
	public void Shake(Vector2 direction, float shakeScale, float recoilScale)
	{
		// The shake grows along direction and the recoil pushes the opposite way, each scaled by
		// its inspector factor.
		m_CameraShake += direction * cameraShootShake * shakeScale;
		m_CameraOffset += -direction * cameraRecoil * recoilScale;
	}
}
