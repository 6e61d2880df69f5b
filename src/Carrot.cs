/*
 * Base class for collectibles. OnCollected disables the collider and animator so the item stops
 * animating and can't trigger again. Reset re-enables them so the same object can be used again.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(Animator))]
public abstract class Carrot : MonoBehaviour
{

    [SerializeField]
    protected int value;
    /// <summary>
    /// Set in the inspector and read by whatever handles collection.
    /// </summary>
    public int Value { get { return value; } }

    protected Transform transform;
    protected CircleCollider2D circleCollider;
    protected Animator animator;

    private void Awake()
    {
        transform = GetComponent<Transform>();
        circleCollider = GetComponent<CircleCollider2D>();
        animator = GetComponent<Animator>();
    }

    public virtual void Reset()
    {
        circleCollider.enabled = true;

        animator.enabled = true;
    }

    public virtual void OnCollected()
    {
        circleCollider.enabled = false;

        animator.enabled = false;
    }

}
