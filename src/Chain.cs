using UnityEngine;

/// <summary>
/// A tank's track. Its children are the wheels, turned by wheelSpeed degrees per second.
/// </summary>
public class Chain : MonoBehaviour
{
    public float wheelSpeed;

    void Update()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform wheel = transform.GetChild(i);
            wheel.localRotation = wheel.localRotation * Quaternion.Euler(0, 0, wheelSpeed * Time.deltaTime);
        }
    }
}
