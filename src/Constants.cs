// Game-wide values shared by the hangar and the fight scenes.
public static class Constants
{
    public enum Weapons { None, Explosive, Shotgun, Bomb, RocketSimple, RocketAuto, Electromagnet, AirSupport }

    public enum ShopStages { Money, Premium, Fuel }

    public static ShopStages shopStage = ShopStages.Money;

    public static string[] missionScenes = { "Mission1", "Mission2", "Mission3", "Mission4", "Mission5", "Mission6" };

    // Index into missionScenes of the mission being played.
    public static int currentScene = 0;

    // Fuel a mission takes to start.
    public static int fuelToStart = 5;

    // Mission type, as MissionController.CheckMission returns it, of a mission that hands out cards.
    public const int CARD_BONUS = 1;
}
