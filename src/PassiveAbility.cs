/*
 * Runs Act repeatedly while the ability is active, using a single coroutine chosen by type: every
 * frame, every physics step, or every refreshTime seconds, while None runs nothing. OnActivate
 * stops any earlier loop before it starts a new one, and OnDeactivate stops it. Each loop also
 * ends by itself once active turns false. A positive delay pauses the next pass once and is then
 * consumed.
 */
using System.Collections;
using UnityEngine;

public class PassiveAbility : Ability {
    public enum RefreshType { Update, FixedUpdate, TimedDelay, None }

    [Header("Passive")]
    public RefreshType type = RefreshType.Update;
    public float refreshTime;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public float delay;

    /// <summary>
    /// Holding the handle is what lets the running loop be stopped.
    /// </summary>
    private Coroutine mainCoroutine;

    protected override void OnActivate() {
        base.OnActivate();
        StopMainCoroutine();
        switch (type) {
            case RefreshType.Update:
                mainCoroutine = StartCoroutine(UpdateCoroutine());
                break;
            case RefreshType.FixedUpdate:
                mainCoroutine = StartCoroutine(FixedUpdateCoroutine());
                break;
            case RefreshType.TimedDelay:
                mainCoroutine = StartCoroutine(TimedCoroutine());
                break;
            default:
                break;
        }
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        StopMainCoroutine();
    }

    private void StopMainCoroutine() {
        if (mainCoroutine != null) {
            StopCoroutine(mainCoroutine);
            mainCoroutine = null;
        }
    }

    private IEnumerator UpdateCoroutine() {
        while (active) {
            // The loop yields first, so the first Act comes one frame after activation.
            yield return 0;
            if (delay != 0) {
                yield return Delay();
            }
            // In the Update and FixedUpdate modes, refreshTime is overwritten with the step length
            // that Act and subclasses use.
            refreshTime = Time.deltaTime;
            Act();
        }
    }

    private IEnumerator FixedUpdateCoroutine() {
        while (active) {
            yield return new WaitForFixedUpdate();
            if (delay != 0) {
                yield return Delay();
            }
            refreshTime = Time.fixedDeltaTime;
            Act();
        }
    }

    private IEnumerator TimedCoroutine() {
        while (active) {
            // In TimedDelay mode, refreshTime is the configured interval and is never overwritten.
            yield return new WaitForSeconds(refreshTime);
            if (delay != 0) {
                yield return Delay();
            }
            Act();
        }
    }

    private IEnumerator Delay() {
        // Only the amount already waited is subtracted, so delay raised from 2 to 3 during the
        // wait leaves 1 for the next pass; a negative delay resets to 0 without waiting.
        if (delay > 0) {
            float tempDelay = delay;
            yield return new WaitForSeconds(tempDelay);
            delay -= tempDelay;
        } else if (delay < 0) {
            delay = 0;
        }
    }
}
