/*
 * A UI jump button with pointer down and up handlers; at Start it caches the player held by
 * GameManager.Instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JumpButtonController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler

{
    PlayerController player;
    
    // Start is called before the first frame update
    void Start()
    {
        player = GameManager.Instance.player;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }
}
