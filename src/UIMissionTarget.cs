/*
 * Holds the main menu mission panel widgets that ShowMissionTarget fills and wires up.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIMissionTarget
{
	public TextMeshProUGUI typeName;

	public TextMeshProUGUI description;

	public Button refreshBtn;

	public TextMeshProUGUI costRefresh;
}
