/*
 * Three quest value modes, numbered 0 to 2 starting from ONE.
 */
using UnityEngine;

public enum QuestTypeValue
{
	ONE = 0,
	ADD,
	COMPARE
}
