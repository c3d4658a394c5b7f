using UnityEngine;

/// <summary>
/// Deactivates its GameObject lifeTime seconds after it was enabled or last reset.
/// </summary>
public class TimeToLive : MonoBehaviour
{
    public float lifeTime = 0.5f;
    private float m_Timer;

    private void OnEnable()
    {
        ResetTime();
    }

    public void ResetTime()
    {
        m_Timer = 0;
    }

    void Update()
    {
        m_Timer += Time.deltaTime;
        if (m_Timer >= lifeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
