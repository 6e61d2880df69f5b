/*
 * Caches the animators of the first two children, treating child 0 as the opaque star and child 1
 * as the transparent one, and slows the transparent star's rotation to 0.67. Hide triggers both
 * animators together.
 */
using UnityEngine;

public class PeakRewardStarController : MonoBehaviour {
    private Animator opaqueStarAnimator;
    private Animator transparentStarAnimator;
    private Transform transform;

    void Awake() {
        CacheComponents();
        SlowDownTransparentStar();
    }

    private void CacheComponents() {
        transform = GetComponent<Transform>();
        // Relies on the child order in the hierarchy.
        opaqueStarAnimator = transform.GetChild(0).gameObject.GetComponent<Animator>();
        transparentStarAnimator = transform.GetChild(1).gameObject.GetComponent<Animator>();
    }

    private void SlowDownTransparentStar() {
        transparentStarAnimator.SetFloat("RotationMultiplier", 0.67f);
    }

    public void Hide() {
        opaqueStarAnimator.SetTrigger("Hide");
        transparentStarAnimator.SetTrigger("Hide");
    }
}
