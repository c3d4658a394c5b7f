/*
 * Draws a vehicle's health as a fill sprite whose x scale eases toward hp/hpMax. Initialize must
 * run before OnUpdate, and the owner calls OnUpdate instead of Unity.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public SpriteRenderer   spriteFill;
    public bool             blinkHealth;
    public  Color           healthBarFrom;
    public  Color           healthBarTo;
    public  float           healthBarT    = 0.0f;

    private Vehicle         m_Vehicle;
    private float           m_Hp;
    private float           m_HpMax;
    private float           m_BlinkAmount;
    private float           m_Vel;

    private void OnEnable()
    {
        
    }

    public void Initialize(Vehicle vehicle)
    {
        m_Vehicle       = vehicle;
        m_BlinkAmount   = 0;
        m_Hp            = m_Vehicle.hp;
        m_HpMax         = m_Vehicle.hpMax;
        healthBarFrom   = Color.yellow;
        healthBarTo     = Color.red;
        // Divides by half of hpMax, so full health gives 2 and half health gives 1.
        healthBarT      = (m_Hp / (0.5f * m_HpMax));
    }

    public void OnUpdate()
    {
        m_Hp    = m_Vehicle.hp;
        m_HpMax = m_Vehicle.hpMax;

        var amount = 0f;
        if (blinkHealth && m_Hp / m_HpMax < 0.33f)
        {
            m_BlinkAmount   += Time.deltaTime * 3;
            amount          =  Mathf.PingPong(m_BlinkAmount, 1);
        }

        // Max(1, hpMax) keeps a zero max from dividing by zero. For example, hp 30 and hpMax 120
        // give 0.25.
        var percent = Mathf.Clamp01(m_Hp / Mathf.Max(1, m_HpMax));
        if (spriteFill)
        {
            var currentScale = spriteFill.transform.localScale.x;
            // m_Vel keeps SmoothDamp's velocity between calls, so the bar settles in about 0.15
            // seconds.
            var scale = Mathf.SmoothDamp(currentScale, percent, ref m_Vel, 0.15f);
            spriteFill.transform.localScale = new Vector3(scale, 1, 1);
        }
    }
}
