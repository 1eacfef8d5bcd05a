/*
 * Turns an ability on when at least one activator object is registered and no deactivator is, and
 * drives the player's on-screen button and cooldown overlay from that state. Callers add and
 * remove activators, each change runs UpdateState, and CheckState computes the flag from both
 * lists. ChangeState then toggles the ability's own GameObject and the cooldown child. Each frame,
 * Update drops activators that were destroyed. Act plays a random action sound at the animal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActiveAbility : Ability {
    [Header("Active")]
    [SerializeField]
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    protected List<Object> activators;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    [Tooltip("Кнопка на канвасе. Только для игрока.")]
    public Button button;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public Sprite buttonSprite;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    protected btnCd buttonCoolDown;
    public AudioClip[] actionSounds;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool disableButtonOnDeactivate = true;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool changeInteractableValue = true;

    public override void AbilityAwake() {
        base.AbilityAwake();
        // This replaces any serialized contents with an empty list, so inspector entries do not
        // survive Awake.
        activators = new List<Object>();
    }

    public override void AbilityStart() {
        base.AbilityStart();
        if (playerAbility && button != null) {
            // Passing true finds the cooldown component even while its GameObject is inactive.
            buttonCoolDown = button.GetComponentInChildren<btnCd>(true);
        }
    }

    protected virtual void Update() {
        // After RemoveAt the next element shifts into slot i, so i-- rechecks that slot; for [A,
        // null, null, B], both nulls at index 1 are removed in turn.
        for (int i = 0; i < activators.Count; i++) {
            if (activators[i] == null) {
                activators.RemoveAt(i);
                UpdateState();
                i--;
            }
        }
    }

    public override void Act() {
        base.Act();
        if (actionSounds.Length > 0) {
            SoundManager.PlaySound(actionSounds.RandomItem(), 1f, false, animal.animalTransform);
        }
    }

    protected override void OnActivate() {
        base.OnActivate();
        // Button changes apply only to the player's animal and only when it has a button.
        if (animal == Player.Instance && button != null) {
            if (changeInteractableValue) {
                button.interactable = true;
            }
            if (disableButtonOnDeactivate) {
                button.gameObject.SetActive(true);
            }
        }
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        if (animal == Player.Instance) {
            if (button != null) {
                if (changeInteractableValue) {
                    button.interactable = false;
                }
                if (disableButtonOnDeactivate) {
                    button.gameObject.SetActive(false);
                }
            } else {
                // Unlike OnActivate, a missing button is logged here.
                Debug.Log("Button missing! " + name);
            }
        }
    }

    protected override void CheckState() {
        // For example, one activator plus one deactivator leaves the ability inactive.
        active = deactivators.Count == 0 && activators.Count > 0;
    }

    protected override void ChangeState() {
        // This runs before base.ChangeState, so the GameObject is already on or off when the base
        // reacts to the new state.
        if (disableAbilityItself) {
            gameObject.SetActive(active);
        }
        base.ChangeState();
        // The cooldown overlay is shown only while the ability is active, and only when
        // interactable toggling is enabled.
        if (buttonCoolDown != null && changeInteractableValue) {
            buttonCoolDown.gameObject.SetActive(active);
        }
    }

    public void AddActivator(Object activator) {
        // A duplicate is ignored without calling UpdateState.
        if (!activators.Contains(activator)) {
            activators.Add(activator);
            UpdateState();
        }
    }

    public bool RemoveActivator(Object activator) {
        bool value = false;
        // Every copy is removed, and true is returned if at least one was found; UpdateState runs
        // even when nothing was removed.
        while (activators.Remove(activator)) {
            value = true;
        }
        UpdateState();
        return value;
    }

    public virtual void ClearActivators() {
        activators.Clear();
        UpdateState();
    }
}
