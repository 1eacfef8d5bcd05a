/*
 * Lets an animal breed with one of its allies at a home. A trigger reports a Home, which arms the
 * ability, and Act then starts a timed birth coroutine with a randomly chosen eligible ally. The
 * coroutine holds both parents, fades the screen, and either spawns children at once or lays eggs
 * that hatch after a timer. The home, the egg list and the deactivators registered with this
 * ability are shared by CheckItem, the coroutine and MakeChild. AbilityStart has to run first,
 * because CheckItem and Act both use the allies component it caches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class MakeChildAbility : ActiveAbility, IItemChecker
{
    /// <summary>
    /// Seconds the eggs take to hatch; it is read only when useEggs is set.
    /// </summary>
    public float eggGrowTimer = 60f;
    /// <summary>
    /// Number of eggs or children produced by one birth.
    /// </summary>
    public int childsPerBirth = 1;

    public Action<ChildAbility> ChildBorn;
    public Action Done;

    public Age targetAge;
    public PlayerTriggerCollider triggerCollider;

    public bool useEggs = false;
    public Sprite eggSprite;
    /// <summary>
    /// Eggs laid and not yet hatched. SpawnEgg appends to it, and the coroutine empties it from the
    /// front.
    /// </summary>
    public List<GameObject> eggs;

    GetAllysAbility getAllysAbility;
    MoveAbility moveAbility;
    ParentAbility parentAbility;

    /// <summary>
    /// Last Home accepted by CheckItem. A birth starts only while it is set, and it becomes each
    /// child's home.
    /// </summary>
    Home home;

    public override void AbilityStart()
    {
        base.AbilityStart();
        triggerCollider.itemCheckers.Add(this);
        getAllysAbility = this.GetAbility<GetAllysAbility>();
        moveAbility = this.GetAbility<MoveAbility>();
        parentAbility = this.GetAbility<ParentAbility>();
    }

    public override void Act()
    {
        base.Act();
        List<AllyAbility> allies = new List<AllyAbility>(getAllysAbility.allies);
        // Drops allies already used for a birth or that are still active children from a copy,
        // so the group itself keeps them.
        allies.RemoveAll(o => o.iFuckedWithYou || (o.GetAbility<ChildAbility>() != null && o.GetAbility<ChildAbility>().active));
        var ally = allies.RandomItem();
        // Without an eligible ally or a known home, the ability clears its activators instead of
        // starting a birth.
        if (ally != null && home != null)
            StartCoroutine(MakeChildCoroutine(ally));
        else
        {
            ClearActivators();
        }
    }

    public void CheckItem(GameObject item)
    {
        var newHome = item.GetComponent<Home>();
        if (newHome != null)
        {
            // Only a Home with at least one eligible ally arms the ability; eligibility matches
            // the filter used in Act.
            if (getAllysAbility.allies.Count > 0 && getAllysAbility.allies.Exists(b => (!b.iFuckedWithYou && (b.GetAbility<ChildAbility>() == null || !b.GetAbility<ChildAbility>().active))))
            {
                home = newHome;

                Mission.Progress(TaskType.MoveFemaleToHome, 1);
                AddActivator(item);
            }
        }
    }

    public void Restart()
    {
        PlayerPrefs.SetInt("alliesCount", 0);
        PlayerPrefs.SetInt("childsCount", 0);
        PlayerPrefs.SetInt("grownChildsCount", 0);
    }

    public void UncheckItem(GameObject item)
    {
        RemoveActivator(item);
    }

    IEnumerator MakeChildCoroutine(AllyAbility female)
    {

        // The ability registers itself as a deactivator for the whole birth and removes itself
        // again only at the end.
        AddDeactivator(this);

        female.animal.animalTransform.position = home.transform.position;
        animal.animalTransform.LookAt(female.transform.position.XZ(animal.animalTransform.position));
        
        // Both parents are held in place: this animal's movement, the female's movement and the
        // female's ally ability all get this ability as a deactivator.
        moveAbility.AddDeactivator(this);
        female.GetAbility<MoveAbility>().AddDeactivator(this);
        female.AddDeactivator(this);

        Instantiate(GamePrefabs.Instance.makeChildParticles, female.animal.animalTransform.position, Quaternion.identity);

        float t = Time.time + 2f;
        while (t > Time.time)
        {
            yield return 0;
        }

        // Control buttons stay disabled while the screen goes to black and the coroutine waits
        // four seconds.
        UIController.Instance.SetControlButtons(false);
        UIController.Instance.FadeTo(Color.black, 1f);
        yield return new WaitForSeconds(4f);
        UIController.Instance.FadeTo(Color.clear, 1f);
        UIController.Instance.SetControlButtons(true);

        if (useEggs)
        {
            for (int i = 0; i < childsPerBirth; i++)
            {
                SpawnEgg();
            }

            // This animal may move while the eggs grow, but the female stays held.
            moveAbility.RemoveDeactivator(this);

            float eggSpawnTime = Time.time;
            while (eggSpawnTime + eggGrowTimer > Time.time)
            {
                // Fraction of the timer that has passed; for example, 15 seconds into a 60 second
                // timer gives 0.25.
                float progress = (Time.time - eggSpawnTime) / eggGrowTimer;
                UIController.Instance.ShowProgress(eggSprite, progress, 1f, false);

                yield return 0;
            }

            moveAbility.AddDeactivator(this);
            UIController.Instance.SetControlButtons(false);
            UIController.Instance.FadeTo(Color.black, 1f);
            yield return new WaitForSeconds(1f);

            // Each egg becomes a child at its own position and is then destroyed, always taking
            // index 0 until the list is empty.
            while (eggs.Count > 0)
            {
                MakeChild(female, eggs[0].transform.position);
                Destroy(eggs[0]);
                eggs.RemoveAt(0);
            }

            UIController.Instance.FadeTo(Color.clear, 1f);
            UIController.Instance.SetControlButtons(true);
        }
        else
        {
            for (int i = 0; i < childsPerBirth; i++)
            {
                MakeChild(female, animal.animalTransform.position.RandomizeXZ(1f) + 0.1f * Vector3.up);
            }
        }

        // The female can be destroyed during the waits, and Unity's null check then skips
        // releasing her.
        if (female != null)
        {
            getAllysAbility.allies.Remove(female);
            female.GetAbility<MoveAbility>().RemoveDeactivator(this);
            female.RemoveDeactivator(this);
        }
        if (Done != null)
            Done();

        moveAbility.RemoveDeactivator(this);
        RemoveDeactivator(this);
        // Every activator is cleared, so a fresh CheckItem is needed before the next birth.
        while (activators.Count > 0)
        {
            RemoveActivator(activators[0]);
        }

        Mission.Progress(TaskType.MakeAChild, 1);
    }

    void SpawnEgg()
    {
        // Eggs are placed around the home when one is set and otherwise around this animal, lifted
        // 0.1 units.
        var eggGO = Instantiate(GamePrefabs.Instance.egg, (!home ? animal.animalTransform.position.RandomizeXZ(1f) : home.transform.position.RandomizeXZ(1f)) + 0.1f * Vector3.up, Quaternion.identity);
        eggs.Add(eggGO);
    }

    ChildAbility MakeChild(AllyAbility female, Vector3 targetPosition)
    {
        Bot[] childs = GamePrefabs.Instance.allys.Where(b => b.GetComponentInChildren<ChildAbility>() != null).ToArray();
        var child = Instantiate(childs.RandomItem(), targetPosition, Quaternion.identity);

        ChildAbility childAbility = child.GetAbility<ChildAbility>();
        AgeAbility ageA = child.GetAbility<AgeAbility>();
        ageA.Set(targetAge);

        childAbility.home = home;

        if (female != null)
            childAbility.parentFemale = female.animal;

        childAbility.parent = parentAbility;

        // Each new child is added as a deactivator of this ability.
        AddDeactivator(childAbility);

        if (ChildBorn != null)
            ChildBorn(childAbility);
        return childAbility;
    }
}
