/*
 * Inspector data for one upgrade: its name, its own condition type and the condition types listed
 * under it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionUpgrade : MonoBehaviour
{
    public string nameUpgrade;
    public TypeConditionIndex currentType;
    public List<TypeConditionIndex> conditions;
}
