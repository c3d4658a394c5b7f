using UnityEngine;

/// <summary>
/// Shifts each layer's sprites against the game camera's motion, scaled per layer, and wraps them
/// end to end so a layer never runs out.
/// </summary>
public class ParallaxManager : MonoBehaviour
{
    public Camera gameCamera;
    public Camera backgroundCamera;

    public ParallaxLayer[] layers;      // Array (list) of all the layers to be parallaxed.

    private Vector3 m_LastCameraPos;    // The position of the camera in the previous frame.

    private void Start()
    {
        // Setting up the reference position of the camera.
        m_LastCameraPos = gameCamera.transform.position;
    }


    private void Update()
    {
        // How much has the camera moved this frame?
        Vector3 amountToMoveThisFrame = gameCamera.transform.position - m_LastCameraPos;

        // Set the reference position for the nettt frame.
        m_LastCameraPos = gameCamera.transform.position;

        /* Go through all the layers and move them based on movement of the camera.
         * The parallax amount depends on the layer’s speed scaling for the x and y value.*/
        for (int i = 0; i < layers.Length; ++i)
        {
            bool isMovingRight = true;
            ParallaxLayer layer = layers[i];

            Vector3 relativeMoveThisFrame = amountToMoveThisFrame;
            // Per-axis scale: camera move (2, 1) with speed (0.5, 0) gives (1, 0), so the layer
            // shifts 1 left and ignores vertical motion.
            relativeMoveThisFrame.Scale(layers[i].moveSpeedRelativeToCamera);

            for (int j = 0; j < layers[i].backgrounds.Length; j++)
            {
                // movePerFrame is multiplied by deltaTime, so it acts as a steady drift per second
                // on top of camera motion.
                layers[i].backgrounds[j].transform.position -= relativeMoveThisFrame + (layers[i].movePerFrame * Time.deltaTime);
            }

            // A 0.001 dead zone keeps jitter from flipping direction; standing still counts as
            // moving right.
            if (amountToMoveThisFrame.x > 0.001f)
            {
                isMovingRight = true;
            }
            else if (amountToMoveThisFrame.x < -0.001f)
            {
                isMovingRight = false;
            }
            else
            { ///di chuyển tới đi lùi lại
                isMovingRight = true;
            }

            int numBackground = layer.backgrounds.Length;
            // Each layer needs at least one sprite, ordered left to right, each as wide as
            // layer.bounds.
            SpriteRenderer firstBackgroundSR = layer.backgrounds[0];
            SpriteRenderer lastBackgroundSR = layer.backgrounds[numBackground - 1];


            if (isMovingRight)
            {

                Vector3 firstBackgroundPos = firstBackgroundSR.transform.position;

                if (firstBackgroundPos.x < backgroundCamera.transform.position.x - (layer.bounds.size.x))
                {
                    // With 3 sprites of width 10, the leftmost jumps +30 and lands just after the
                    // last one; at most one sprite wraps per frame.
                    firstBackgroundSR.transform.position += Vector3.right * layer.bounds.size.x * numBackground;

                    // Rearrange the list.
                    for (int j = 0; j < numBackground - 1; j++)
                    {
                        layer.backgrounds[j] = layer.backgrounds[j + 1];
                    }

                    // Rotates the array so index 0 is leftmost again, which the wrap checks depend
                    // on.
                    layer.backgrounds[numBackground - 1] = firstBackgroundSR;
                }
            }

            if (!isMovingRight)
            {
                Vector3 lastBackgroundPos = lastBackgroundSR.transform.position;

                if (lastBackgroundPos.x > backgroundCamera.transform.position.x + (layer.bounds.size.x))
                {
                    lastBackgroundSR.transform.position -= Vector3.right * layer.bounds.size.x * numBackground;

                    // Rearrange the list.
                    for (int j = numBackground - 1; j > 0; j--)
                    {
                        layer.backgrounds[j] = layer.backgrounds[j - 1];
                    }

                    layer.backgrounds[0] = lastBackgroundSR;
                }
            }
        }
    }
}
