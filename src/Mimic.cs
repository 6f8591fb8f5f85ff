/// <summary>
/// Character subclass whose static instance holds the last Mimic to awake.
/// </summary>
public class Mimic : Character
{
    #region Properties
    public static Mimic instance { get; private set; }
    #endregion

    #region Overrides
    protected override void _OnAwake()
    {
        instance = this;
    }
    #endregion
}
