/*
 * When collected, the carrot runs a coroutine that eases it, in screen space, toward the carrot
 * counter's screen position on each fixed step; once within 25 units it asks the in-game UI to add
 * one to the carrot text and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmallCarrotController : Carrot
{
    private const float UI_ANIMATION_SPEED = 7f;

    // Components
    [SerializeField]
    protected ParticleSystem sparklyParticleSystem = null;

    public override void Reset()
    {
        base.Reset();
    }

    public override void OnCollected()
    {
        base.OnCollected();
        StartCoroutine(GravitateTowardsCarrotCounter());
    }

    private IEnumerator GravitateTowardsCarrotCounter()
    {
        Vector3 target = GameManager.carrotUIPositionInScreenSpace;
        Vector3 positionInScreenSpace = Camera.main.WorldToScreenPoint(transform.position);
        while(!MathUtils.Are2DPointsAlmostEqual(positionInScreenSpace, target, 25f, true))
        {
            // Each step closes a fixed share of the remaining gap: with a 0.02 s fixed step, 7 ×
            // 0.02 = 14%.
            positionInScreenSpace = Vector3.Lerp(positionInScreenSpace, target, UI_ANIMATION_SPEED * Time.fixedDeltaTime);
            transform.position = Camera.main.ScreenToWorldPoint(positionInScreenSpace);
            yield return new WaitForFixedUpdate();
        }
        UIManager.Instance.inGameUI.IncrementCarrotsText(true, 1);

        gameObject.SetActive(false);
    }
}
