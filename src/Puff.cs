/*
 * Fires the animator trigger "DoPuff" so the animator controller plays the puff.
 */
using UnityEngine;

public class Puff : MonoBehaviour
{
    public Animator animator;

    public void Show()
    {
        animator.SetTrigger("DoPuff");
    }
}
