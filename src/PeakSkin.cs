/*
 * Places a bunny skin on a mountain's peak and, once unlocked, animates two ballistic hops driven
 * by the player's gravity. Initialize must run first because it stores the host mountain. A real
 * skin faces downhill and hops two and then four platforms down before ownership is recorded. A
 * tease skin hops uphill, hands control back after the first hop, then hides itself and advances
 * the tease location.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PeakSkin : MonoBehaviour {
    private Mountain hostMountain;
    private bool isTease;
    private const float VERTICAL_JUMP_SPEED = 45f;

    public void Initialize(Mountain hostMountain, bool isTease = false) {
        this.hostMountain = hostMountain;
        this.isTease = isTease;
        AdjustSortingLayers();
        AdjustPositionAndRotation(hostMountain.PeakPlatform);
    }

    private void AdjustSortingLayers() {
        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in spriteRenderers) {
            r.sortingLayerName = isTease ? "TeaseSkin" : "PeakSkin";
        }
    }

    /// <summary>
    /// The x position is midway between the platform's position and its upper-right corner. Turning
    /// 180 degrees about y mirrors non-tease skins.
    /// </summary>
    private void AdjustPositionAndRotation(GameObject peakPlatform) {
        Vector3 pointSurface = peakPlatform.transform.position;
        Vector3 peakCorner = Mountain.GetCornerOfPlatform(peakPlatform, PlatformCorner.UpperRight);
        Vector3 desiredPosition = Vector3.zero;
        desiredPosition.x = (pointSurface.x + peakCorner.x) * 0.5f;
        desiredPosition.y = pointSurface.y + PlayerController.Y_OFFSET_BETWEEN_BUNNY_AND_TERRAIN_CENTERS;
        transform.position = desiredPosition;
        transform.rotation = Quaternion.Euler(0, isTease ? 0 : 180f, 0);
    }

    /// <summary>
    /// Action to be completed on unlocking the skin. Make the bunny hop on top of the platform downhill
    /// </summary>
    public void OnUnlocked() {
        // The mountain is told first; the real unlock also switches the camera to follow this
        // skin.
        hostMountain.OnSkinClaimed();
        if (isTease) {
            StartCoroutine(OnTease());
        } else {
            StartCoroutine(OnUnlockedCoroutine());
            CameraController.Instance.BeginPeakSkinAnimationMode(this);
        }
    }

    private IEnumerator OnUnlockedCoroutine() {
        GameObject targetPlatform = hostMountain.GetPlatformRelativeToThisPlatform(hostMountain.PeakPlatform, -2);

        Vector3 position = transform.position;
        Vector3 target = targetPlatform.transform.position;
        target.y += 0.961f;
        // Solves y0 + v*t + g*t*t/2 = target for the later root, with gravity negative. Example:
        // with v 45, g -90 and equal heights, t = (-45 - 45) / -90 = 1. The horizontal speed then
        // spreads the x distance over t.
        float time = (-1f * VERTICAL_JUMP_SPEED - Mathf.Pow(Mathf.Pow(VERTICAL_JUMP_SPEED, 2) - 2f * (position.y - target.y) * PlayerController.instance.GRAVITY.y, 0.5f)) / PlayerController.instance.GRAVITY.y;
        float horizontalSpeed = (target.x - position.x) / time;
        Vector2 velocity = new Vector2(horizontalSpeed, VERTICAL_JUMP_SPEED);
        float elapsedTime = 0;
        // Integrates in whole fixed steps until the elapsed time reaches t, so the landing point
        // can differ from the target by up to one step.
        while (elapsedTime < time) {
            transform.Translate(velocity * Time.fixedDeltaTime, Space.World);
            velocity += PlayerController.instance.GRAVITY * Time.fixedDeltaTime;
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        targetPlatform = hostMountain.GetPlatformRelativeToThisPlatform(hostMountain.PeakPlatform, -4);
        position = transform.position;
        target = targetPlatform.transform.position;
        target.y += 0.961f;
        time = (-1f * VERTICAL_JUMP_SPEED - Mathf.Pow(Mathf.Pow(VERTICAL_JUMP_SPEED, 2) - 2f * (position.y - target.y) * PlayerController.instance.GRAVITY.y, 0.5f)) / PlayerController.instance.GRAVITY.y;
        horizontalSpeed = (target.x - position.x) / time;
        velocity = new Vector2(horizontalSpeed, VERTICAL_JUMP_SPEED);
        elapsedTime = 0;

        while (elapsedTime < time) {
            transform.Translate(velocity * Time.fixedDeltaTime, Space.World);
            velocity += PlayerController.instance.GRAVITY * Time.fixedDeltaTime;
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        // Ownership is saved only after both hops finish.
        PlayerDataManager.Instance.SetBunnyOwnership(GetComponent<Bunny>().bunnyId, true);
    }

    private IEnumerator OnTease() {
        GameObject targetPlatform = hostMountain.GetPlatformRelativeToThisPlatform(hostMountain.PeakPlatform, 2);

        Vector3 position = transform.position;
        Vector3 target = targetPlatform.transform.position;
        target.y += 0.961f;
        float time = (-1f * VERTICAL_JUMP_SPEED - Mathf.Pow(Mathf.Pow(VERTICAL_JUMP_SPEED, 2) - 2f * (position.y - target.y) * PlayerController.instance.GRAVITY.y, 0.5f)) / PlayerController.instance.GRAVITY.y;
        float horizontalSpeed = (target.x - position.x) / time;
        Vector2 velocity = new Vector2(horizontalSpeed, VERTICAL_JUMP_SPEED);
        float elapsedTime = 0;
       
        while (elapsedTime < time) {
            transform.Translate(velocity * Time.fixedDeltaTime, Space.World);
            velocity += PlayerController.instance.GRAVITY * Time.fixedDeltaTime;
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }        

        // Control and the in-game UI return between the two hops, while the skin keeps moving.
        PlayerController.instance.isControllable = true;
        UIManager.Instance.ShowInGameUI(false);

        targetPlatform = hostMountain.GetPlatformRelativeToThisPlatform(hostMountain.PeakPlatform, 4);

        position = transform.position;
        target = targetPlatform.transform.position;
        target.y += 0.961f;
        time = (-1f * VERTICAL_JUMP_SPEED - Mathf.Pow(Mathf.Pow(VERTICAL_JUMP_SPEED, 2) - 2f * (position.y - target.y) * PlayerController.instance.GRAVITY.y, 0.5f)) / PlayerController.instance.GRAVITY.y;
        horizontalSpeed = (target.x - position.x) / time;
        velocity = new Vector2(horizontalSpeed, VERTICAL_JUMP_SPEED);
        elapsedTime = 0;
        while (elapsedTime < time) {
            transform.Translate(velocity * Time.fixedDeltaTime, Space.World);
            velocity += PlayerController.instance.GRAVITY * Time.fixedDeltaTime;
            elapsedTime += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        // The tease skin disappears before its location counter advances.
        gameObject.SetActive(false);
        PlayerDataManager.Instance.TeaseBunnyLocation++;
    }
}
