/*
 * Recruits same-side animals into the player's group and keeps the group in PlayerPrefs.
 * Recruitable animals in the trigger become activators, and Act adds a random one if the
 * level-based cap allows; each addition is saved. On start, the saved group is rebuilt by spawning
 * a prefab per saved ally near this animal and restoring its make-child flag and customize
 * selections. Allies that die are dropped and the list is saved again.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GetAllysAbility : ActiveAbility, IItemChecker
{
    public PlayerTriggerCollider triggerCollider;
    public int alliesPerLevel = 1;
    public List<AllyAbility> allies;
    [SerializeField, ColorBackground(ColorBackground.ColorType.DebugOnly)] List<AllyAbility> inTriggerAllies;

    MakeChildAbility makeChildAbility;

    public override void AbilityStart()
    {
        base.AbilityStart();

        inTriggerAllies = new List<AllyAbility>();
        allies = new List<AllyAbility>();
        triggerCollider.itemCheckers.Add(this);
        makeChildAbility = GetAbility<MakeChildAbility>();

        LoadAllies();
    }

    void LoadAllies()
    {
        // The keys read here match those written by SaveAllies: alliesCount plus ally_<i>_name,
        // ally_<i>_canMakeChild and ally_<i>_customize_<name>.
        var amount = PlayerPrefs.GetInt("alliesCount");
        for (var i = 0; i < amount; i++)
            LoadAlly(i);
    }
    
    void LoadAlly(int i)
    {
        var name = PlayerPrefs.GetString("ally_" + i + "_name");

        var tempAnimal = InstantiateAlly(name);

        var ally = tempAnimal.GetAbility<AllyAbility>();
        var canMakeChild = PlayerPrefs.GetInt("ally_" + i + "_canMakeChild") != 0;
        // The saved canMakeChild value is the inverse of this flag, matching SaveAlly.
        ally.iFuckedWithYou = !canMakeChild;

        LoadCustomizes(i, tempAnimal);
        ally.SetAlly(animal);
        allies.Add(ally);

        var health = ally.GetAbility<Health>();
        if (health != null)
            health.Death += OnAllyDies;
    }

    Animal InstantiateAlly(string allyName)
    {
        var prefab = GamePrefabs.Instance.allys.FirstOrDefault(b => b.name.Equals(allyName));

        // A saved name with no matching prefab still yields an ally, spawned from a random prefab.
        if (prefab == null)
            prefab = GamePrefabs.Instance.allys.RandomItem();

        // The ally spawns at a position randomized by 2 on the XZ plane around this animal.
        var tempAnimal = Instantiate(prefab, animal.animalTransform.position.RandomizeXZ(2), animal.animalTransform.rotation);

        return tempAnimal;
    }

    private static void LoadCustomizes(int i, Animal tempAnimal)
    {
        var customizeAbilities = tempAnimal.GetAbilities<CustomizeAbillity>();

        foreach (var customizeAbility in customizeAbilities)
        {
            // -1 is used when no selection was saved for this customize ability.
            var state = PlayerPrefs.GetInt("ally_" + i + "_customize_" + customizeAbility.name, -1);
            customizeAbility.selected = state;
        }
    }

    void SaveAllies()
    {
        PlayerPrefs.SetInt("alliesCount", allies.Count);
        for (var i = 0; i < allies.Count; i++)
        {
            SaveAlly(i);
        }
    }

    void SaveAlly(int i)
    {
        PlayerPrefs.SetString("ally_" + i + "_name", 
                    allies[i].animal.name.Replace("(Clone)", string.Empty));
        PlayerPrefs.SetInt("ally_" + i + "_canMakeChild", allies[i].iFuckedWithYou ? 0 : 1);
        SaveCustomizes(i);
    }

    void SaveCustomizes(int i)
    {
        var customizeAbilities = allies[i].GetAbilities<CustomizeAbillity>();
        foreach (var customizeAbility in customizeAbilities)
            PlayerPrefs.SetInt("ally_" + i + "_customize_" + customizeAbility.name, customizeAbility.selected);
    }

    public override void Act()
    {
        base.Act();

        // Group size is capped at level*alliesPerLevel+1, e.g. level 2 with 1 per level allows 3
        // allies, so a fourth Act only shows the upgrade hint.
        if (allies.Count >= level * alliesPerLevel + 1)
        {
            LANRIDOR.GameManager.Instance.ShowInfo("Upgrade your group ability in shop to get more animals!");
            return;
        }

        var ally = activators.
			FindAll(o => o as AllyAbility != null).RandomItem();
        if (ally != null)
            AddAlly(ally as AllyAbility);
    }

    public void AddAlly(AllyAbility ally)
    {
        if (!ally.isAlly)
        {
            ally.SetAlly(animal);

            var health = ally.GetAbility<Health>();
            if (health != null)
                health.Death += OnAllyDies;

            // Removed from activators so Act cannot pick it again.
            RemoveActivator(ally);
            allies.Add(ally);
            LANRIDOR.GameManager.Instance.ShowInfo("You've got a new animal in your group!");
            // Animals without ChildAbility count toward FindFemale, children toward
            // GetChildToAGroup.
            if (ally.GetAbility<ChildAbility>() == null)
                Mission.Progress(TaskType.FindFemale, 1);
            else
                Mission.Progress(TaskType.GetChildToAGroup, 1);

            SaveAllies();
        }
    }

    void OnAllyDies(Health allyHealth, string source)
    {
        var ability = allyHealth.GetAbility<AllyAbility>();

        if (ability)
        {
			allies.Remove(ability);
            // Saving rewrites indexes 0..Count-1, closing the gap left by the dead ally;
            // alliesCount bounds later reads.
            SaveAllies();
        }
    }

    #region ItemChecker
    public void CheckItem(GameObject item)
    {
        var animal = item.GetComponent<Animal>();
        if (animal != null && animal.side == this.animal.side)
        {
            // Если союзник активен
            // и не является союзником
            // и жиз только есть
            var allyAbility = animal.GetAbility<AllyAbility>();
            bool canAddAlly = allyAbility != null && allyAbility.active && !allyAbility.isAlly;
            
            var health = animal.GetAbility<Health>();
            // An animal without Health counts as alive.
            var isAlive = health == null || health.Value > 0;

            if (canAddAlly)
            {
                if(isAlive)
                    AddActivator(allyAbility);
            }
        }
    }

    public void UncheckItem(GameObject item)
    {
        // Both the object and its AllyAbility are removed, since CheckItem registers the
        // AllyAbility.
        RemoveActivator(item);

        var animal = item.GetComponent<Animal>();
        if(animal != null)
        {
            var allyAbility = animal.GetAbility<AllyAbility>();
            RemoveActivator(allyAbility);
        }
    }
    #endregion
}
