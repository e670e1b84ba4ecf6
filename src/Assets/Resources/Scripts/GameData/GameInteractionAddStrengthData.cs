/// <summary>
/// Records how much power and feeling a feed category adds. The constructor sets all three public
/// fields.
/// </summary>
public class GameInteractionAddStrengthData
{
    public GameFeedCategory category;
    public int addPowerValue;
    public int addFeelingValue;

    public GameInteractionAddStrengthData(GameFeedCategory pCategory, int pAddPower, int pAddFeeling)
    {
        category = pCategory;
        addPowerValue = pAddPower;
        addFeelingValue = pAddFeeling;
    }
}
