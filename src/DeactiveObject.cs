/*
 * Removes this object once it is more than 15 units to the left of the main camera's x. It is
 * destroyed when isDestroy is set and otherwise returned to the pool.
 */
using UnityEngine;
using PathologicalGames;

public class DeactiveObject : MonoBehaviour
{
    public bool isDestroy = false;
    private Camera m_Cam;
    // Use this for initialization
    void Start()
    {
        m_Cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 cameraPosition = m_Cam.transform.position;
        // For example, with the camera at x 20, objects left of x 5 are removed.
        if (cameraPosition.x - 15 > transform.position.x)
        {
            if (isDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                PoolManager.Pools[Constant.POOL_OBJECTS].Despawn(transform);
            }
        }
    }
}
