/*
 * Collects every ConditionUpgrade under this object in Awake and answers lookups by condition
 * type: the first matching upgrade, the type's sprite, or all condition ids listed under matching
 * upgrades.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeConfig : Singleton<UpgradeConfig>
{
    ConditionUpgrade[] conditionUpgrades;
    public List<Sprite> conditionSprite;

    void Awake()
    {
        conditionUpgrades = transform.GetComponentsInChildren<ConditionUpgrade>();
    }

    public ConditionUpgrade FindUpgrade(TypeConditionIndex typeConditionIndex)
    {
        for (int i = 0; i < conditionUpgrades.Length; i++)
        {
            if (conditionUpgrades[i].currentType == typeConditionIndex)
            {
                return conditionUpgrades[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Sprites are indexed from type value 1, so conditionSprite[0] belongs to value 1. A value of
    /// 0 gives index -1 and throws.
    /// </summary>
    public Sprite FindSpriteOfCondition(TypeConditionIndex typeConditionIndex)
    {
        return conditionSprite[(int)typeConditionIndex - 1];
    }

    /// <summary>
    /// Gathers conditions from every upgrade whose type matches, not just the first, and returns
    /// them as ints; it returns an empty list when none match. Example: two matches with 2 and 3
    /// conditions yield 5 entries.
    /// </summary>
    public List<int> FindListCondition(TypeConditionIndex typeConditionIndex)
    {
        List<int> result = new List<int>();
        result.Clear();

        for (int i = 0; i < conditionUpgrades.Length; i++)
        {
            if (conditionUpgrades[i].currentType == typeConditionIndex)
            {
                for (int j = 0; j < conditionUpgrades[i].conditions.Count; j++)
                {
                    result.Add((int)conditionUpgrades[i].conditions[j]);
                }
            }
        }
        return result;
    }
}
