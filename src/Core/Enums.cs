/// <summary>
/// The tutorial's steps in the order they run; a fresh install starts at value 0. Stored as int.
/// </summary>
public enum TutorialType
{
    TapToContinue,
    TapToOpenPlantMenu,
    TapHereToPlant,
    TapToSelectSlotToPlant,
    TapToGetMoreTokens,
    TapToContinueAfterGetMoreTokens,
    TapToOpenPlantMenuAfterGetMoreTokens,
    TapToUpgradeTree,
    TapToUpgradeX10Tree,
    BugTutorial,
    TapToOpenSpinMenu,
    TapHereToSpin,
    TapToOpenSpecialPlantMenu,
    SpecialPlantDescription,
    TapToOpenBoosterMenu,
    TapToActiveBooster,
    LookYourBoosterIsActive,
    UpgradeBooster,
    None
}

public enum SpinType
{
    Gold,
    CollectCard,
    ActiveMiracleRain,
    ActiveAntiBug,
    ActiveBeLikeBee
}

public enum BirdFlyType
{
    Gold,
    AddenSpin,
    ActiveMiracleRain,
    ActiveAntiBug,
    ActiveBeLikeBee
}

public enum PowerUpType
{
    MiracleRain,
    AntiBug,
    BeLikeBee
}

public enum BugAnimState
{
    Spawning,
    Alive,
    Died
}

/// <summary>
/// One per special tree, each equal to the tree's Name in TreeResource.
/// </summary>
public enum SpecialTreeName
{
    SUNNY,
    FROSTY,
    EMBER,
    MISTY
}
