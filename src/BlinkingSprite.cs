/*
 * Pulses the sprite material's alpha between 0.3 and 1.0 every frame; PingPong(t*7, 0.7) repeats
 * every 2*0.7/7 = 0.2 seconds.
 */
using UnityEngine;

public class BlinkingSprite : MonoBehaviour
{
	SpriteRenderer m_SpriteRenderer;
	Color m_Color;

	void Start()
	{
		m_SpriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		m_Color = m_SpriteRenderer.material.color;
		m_Color.a = 0.3f + Mathf.PingPong(Time.time * 7, 0.7f);
		m_SpriteRenderer.material.color = m_Color;
	}
}
