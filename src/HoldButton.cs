using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on-screen button that is down from pointer down to pointer up.
/// </summary>
public class HoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private bool m_IsDown;

    public bool IsDown()
    {
        return m_IsDown;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_IsDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        m_IsDown = false;
    }

    // A hidden button gets no pointer up, so it lets go when hidden.
    private void OnDisable()
    {
        m_IsDown = false;
    }
}
