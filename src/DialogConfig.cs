/// <summary>
/// Lists every dialog that DialogManager.Init loads and instantiates, in this order. Each name must
/// match a prefab under Resources/Dialogs and the element name set on that prefab's UIElement.
/// </summary>
public class DialogConfig {
	public static DialogIndex[] dialogIndices = new DialogIndex[] {
			DialogIndex.Daily_gift,
			DialogIndex.Daily_mission,
			DialogIndex.Fortune,
			DialogIndex.Help,
			DialogIndex.IAP,
            DialogIndex.IGM,
            DialogIndex.LoadingPopup,
			DialogIndex.PopUp,
			DialogIndex.Rating,
			DialogIndex.Result,
            DialogIndex.Reward,
			DialogIndex.Second_Chance,
			DialogIndex.Setting,
			DialogIndex.Transform,
			DialogIndex.Trigger_ADS,
			DialogIndex.Trigger_IAP,
			DialogIndex.Trigger_Token,
			DialogIndex.Chest,
			DialogIndex.PanelBlack,
        DialogIndex.Leaderboard,DialogIndex.Shop,DialogIndex.FadeWin,DialogIndex.Mission_Info

    };
}
