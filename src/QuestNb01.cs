namespace BW
{
    /// <summary>
    /// How a quest event's value is compared with the quest's stored target.
    /// </summary>
    public enum QuestNb01
    {
        Equal,
        Bigger,
        BiggerEqual,
        Smaller,
        EqualSmaller
    }
}
