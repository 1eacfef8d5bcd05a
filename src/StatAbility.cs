/*
 * Holds a stat value clamped between 0 and maxValue, which each passive Act raises by Regeneration
 * × refreshTime. Every write through Value reports the amount lost to ValueChanged and, for the
 * player, updates the stat bar. UpdateLevel recomputes maxValue from the level.
 */
using System;
using UnityEngine;

public class StatAbility : PassiveAbility {
    public Action<StatAbility, float> ValueChanged;

    [Header("Stat")]
    public StatBar statBar;
    [SerializeField]
    private float value;
    public float baseStats = 100;
    public float perLevelBonus;
    public float maxValue = 100;
    public float maxValueMultiplier = 1f;
    public float baseRegeneration;
    public float perLevelRegenerationBonus;

    public float Regeneration {
        get {
            // For example, 1 + 0.5 × level 4 gives 3 per unit of refreshTime.
            return baseRegeneration + perLevelRegenerationBonus * level;
        }
    }

    public float Value {
        get {
            return value;
        }
        set {
            // While the ability is inactive, writes are dropped and the value stays frozen.
            if (!active) {
                return;
            }
            float buffer = this.value;
            this.value = Mathf.Clamp(value, 0f, maxValue);
            if (playerAbility) {
                statBar.fillAmount = this.value / maxValue;
            }
            // The reported change is old minus new, so 50 → 30 reports 20 and regeneration reports
            // a negative amount.
            buffer -= this.value;
            if (ValueChanged != null) {
                ValueChanged(this, buffer);
            }
        }
    }

    public override void AbilityAwake() {
        // Writing the field directly bypasses the setter's active check, event and bar update.
        value = maxValue;
        base.AbilityAwake();
    }

    public override void AbilityStart() {
        base.AbilityStart();
        // Going through the setter here fires ValueChanged and fills the bar, provided the ability
        // is active.
        Value = maxValue;
    }

    public override void Act() {
        base.Act();
        Value += Regeneration * refreshTime;
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        // While deactivated, the player's bar is shown full.
        if (playerAbility && statBar != null) {
            statBar.FillRaw(1f);
        }
    }

    public override void UpdateLevel() {
        base.UpdateLevel();
        // For example, (100 + 10 × 3) × 1.2 gives 156; the current value is not re-clamped until
        // its next write.
        maxValue = (baseStats + perLevelBonus * level) * maxValueMultiplier;
    }

    public virtual void UpdateToMaxValue() {
        Value = maxValue;
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data) {
        // maxValue is not recomputed here; it changes only on the next UpdateLevel.
        baseStats = data.baseLevel;
        perLevelBonus = data.perLevelBonus;
        baseRegeneration = data.regeneration;
        perLevelRegenerationBonus = data.perLevelRegenerationBonus;
    }
}
