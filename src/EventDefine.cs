/*
 * Logs a game event and sends it through DoozyUI's UIManager, using the enum member's name, such
 * as "ShowUpgradeInfo", as the event string.
 */
using System;
using UnityEngine;
using Simple_Utility_Template;
using DoozyUI;

public class EventDefine : Singleton_Template<EventDefine>
{
    public enum EventToSend
    {
        ShowSecondChance,
        ShowUpgradeInfo
    }

    public void SendGameEvent (EventToSend e)
    {
        LoggerUtils.Log ("CaLL EVENT " + Enum.GetName (typeof (EventToSend), e));
        UIManager.SendGameEvent (Enum.GetName (typeof (EventToSend), e));
    }
}
