/*
 * Shifts this object against the in-game camera's movement, scaled by speedScale, for a parallax
 * effect that runs only during gameplay. When isLinkedToCamera is set, followCam is moved by the
 * same amount. When looping, the child sprites are kept in a list sorted left to right. A part
 * that leaves followCam's view on one side is moved to the opposite end, so the strip keeps
 * covering the view.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
public class ScrollingScript : MonoBehaviour
{
    /// <summary>
    /// Fraction of camera movement applied in the opposite direction. (0.1, 0) moves 10% of the
    /// horizontal motion and ignores vertical motion.
    /// </summary>
    public Vector2 speedScale = new Vector2(.1f, 0);

    public Camera followCam;
    public Camera cameraIngame;

    public bool isLinkedToCamera;
    public bool isLooping;
    List<SpriteRenderer> backgroundPart;
    private Vector3 m_LastCameraPos;    // The position of the camera in the previous frame.

    public Vector2 speed = new Vector2(10, 10);
    public Vector2 direction = new Vector2(-1, 0);
    void Start()
    {
        if (isLooping)
        {
            backgroundPart = new List<SpriteRenderer>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                SpriteRenderer r = child.GetComponent<SpriteRenderer>();
                if (r != null)
                {
                    backgroundPart.Add(r);
                }
            }

            // Sorted so the first entry is the leftmost part and the last is the rightmost. The
            // recycling below depends on this order.
            backgroundPart = backgroundPart.OrderBy(t => t.transform.position.x).ToList();
        }

        // Camera.main replaces any camera assigned in the inspector.
        cameraIngame = Camera.main;
        m_LastCameraPos = cameraIngame.transform.position;
    }

   
    void Update()
    {
        if (!GameManager.Instance.InGamePlay())
        {
            // m_LastCameraPos is not updated here, so the first frame back in gameplay applies all
            // camera motion made in the meantime.
            return;
        }

        Vector2 deltaPos = cameraIngame.transform.position - m_LastCameraPos;
        m_LastCameraPos = cameraIngame.transform.position;

        Vector2 movement = new Vector2(
          speed.x * direction.x,
          speed.y * direction.y);

        movement *= Time.deltaTime;
        // Example: the camera moves +2 on x with speedScale (0.1, 0), giving movement (-0.2, 0).
        // Translate applies it along the object's local axes.
        movement = -deltaPos;
        movement.Scale(speedScale);
        transform.Translate(movement);

        if (isLinkedToCamera)
        {
            // followCam moves by the same offset, so its view relative to this object stays fixed.
            followCam.transform.Translate(movement);
        }

        if (isLooping)
        {
            SpriteRenderer firstChild = backgroundPart.FirstOrDefault();

            if (firstChild != null)
            {
                Vector3 fPos = firstChild.transform.position;

                // Only the leftmost part can be recycled forward, and only once it lies left of
                // followCam and cannot be seen from it.
                if (fPos.x < followCam.transform.position.x)
                {
                    if (firstChild.IsVisibleFrom(followCam) == false)
                    {
                        SpriteRenderer lastChild = backgroundPart.LastOrDefault();

                        Vector3 lastPos = lastChild.transform.position;
                        Vector3 lastSize = lastChild.GetComponent<Renderer>().bounds.max - lastChild.GetComponent<Renderer>().bounds.min;

                        // It is placed flush after the rightmost part. Example: last part at x 20
                        // with width 10 puts this part at 30.
                        firstChild.transform.position = new Vector3(lastPos.x + lastSize.x, firstChild.transform.position.y, firstChild.transform.position.z);
                        backgroundPart.Remove(firstChild);
                        // Moved to the end of the list so the list stays ordered left to right.
                        backgroundPart.Add(firstChild);
                    }
                }
                else
                {
                    // Otherwise, a rightmost part out of view is moved just before the leftmost,
                    // keeping the strip filled on the left.
                    SpriteRenderer lastChild = backgroundPart.LastOrDefault();
                    if (lastChild.IsVisibleFrom(followCam) == false)
                    {
                        Vector3 fSize = firstChild.GetComponent<Renderer>().bounds.max - firstChild.GetComponent<Renderer>().bounds.min;
                        Vector3 firstPos = firstChild.transform.position;

                        // Example: first part at x 0 with width 10 puts this part at -10.
                        lastChild.transform.position = new Vector3(firstPos.x - fSize.x, lastChild.transform.position.y, lastChild.transform.position.z);
                        backgroundPart.Remove(lastChild);
                        backgroundPart.Insert(0, lastChild);
                    }
                }
            }
        }
    }
}
