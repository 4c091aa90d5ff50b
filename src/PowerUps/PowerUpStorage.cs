/// <summary>
/// The boosters' saved levels, one entry per booster key, kept under GameSetting's power-up key.
/// </summary>
public class PowerUpStorage : PersistentDataStorage
{
    protected override void SetPath()
    {
        path = GameSetting.PowerUp_Save_Path;
    }
}
