/*
 * Raises Death once, the first time a value change leaves the value at zero or below; dead is
 * never cleared, so later changes raise nothing.
 */
using System;

public class Health : StatAbility
{
    public Action<Health, string> Death;

    bool dead;

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        ValueChanged += OnValueChanged;
    }

    void OnValueChanged(StatAbility stat, float change)
    {
        if (!dead && Value <= 0)
        {
            dead = true;
            if (Death != null)
                Death(this, string.Empty);
        }
    }
}
