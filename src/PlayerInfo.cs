using UnityEngine;

// The player's saved state: balances, fuel, weapon ammo and the current drone, kept in PlayerPrefs.
public static class PlayerInfo
{
    public enum Param { Money, PremiumMoney, CurrentFuel, Fuel }

    public static float Get(Param param)
    {
        // A new player starts with a full tank; Fuel is the level of the hangar's tank.
        return PlayerPrefs.GetFloat(param.ToString(), param == Param.CurrentFuel ? HangarPrefs.GetValue(Param.Fuel) : 0);
    }

    public static void Set(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.Save();
    }

    public static void Add(Param param, float value)
    {
        Set(param.ToString(), Get(param) + value);
    }

    // withStarter: a weapon never stocked yet holds the starter pack (the machine gun's ammo); without it, only what was stored.
    public static int GetWeaponAmmo(Constants.Weapons weapon, bool withStarter = true)
    {
        int starter = withStarter && weapon == Constants.Weapons.Explosive ? WeaponList.GetMenuCount(weapon) : 0;
        return PlayerPrefs.GetInt("ammo_" + weapon, starter);
    }

    public static void SetWeaponAmmo(Constants.Weapons weapon, int count)
    {
        PlayerPrefs.SetInt("ammo_" + weapon, count);
        PlayerPrefs.Save();
    }

    public static void ResetAmmo()
    {
        foreach (Constants.Weapons weapon in System.Enum.GetValues(typeof(Constants.Weapons)))
        {
            SetWeaponAmmo(weapon, 0);
        }
    }

    // Drones 7 and 8 are given by completing cards 7 and 8; tutorials always fly the first drone.
    public static DroneInfo GetDroneInfo(bool tutorial)
    {
        int drone = tutorial ? 1 : (int)PlayerPrefs.GetFloat("currentdrone", 1);
        switch (drone)
        {
            case 7: return new DroneInfo(600, 150, 0.8f);
            case 8: return new DroneInfo(700, 200, 0.6f);
            default: return new DroneInfo(500, 100, 1.0f);
        }
    }
}

// What the hangar gives at the level the player holds under a Param; the fuel tank is its one upgrade.
public static class HangarPrefs
{
    static readonly float[] fuelTank = { 10, 15, 20, 25, 30 };

    public static float GetValue(PlayerInfo.Param param)
    {
        int level = (int)PlayerInfo.Get(param);
        return fuelTank[Mathf.Clamp(level, 0, fuelTank.Length - 1)];
    }
}

// The store's packs: what each adds to which balance.
public static class MoneyList
{
    public class Pack
    {
        public string productId;
        public PlayerInfo.Param param;
        public int add;
        public string price;

        public Pack(string productId, PlayerInfo.Param param, int add, string price)
        {
            this.productId = productId;
            this.param = param;
            this.add = add;
            this.price = price;
        }
    }

    public static Pack[] packs =
    {
        new Pack("money_1", PlayerInfo.Param.Money, 5000, "$0.99"),
        new Pack("money_2", PlayerInfo.Param.Money, 30000, "$4.99"),
        new Pack("money_3", PlayerInfo.Param.Money, 75000, "$9.99"),
        new Pack("premium_1", PlayerInfo.Param.PremiumMoney, 50, "$0.99"),
        new Pack("premium_2", PlayerInfo.Param.PremiumMoney, 300, "$4.99"),
        new Pack("premium_3", PlayerInfo.Param.PremiumMoney, 750, "$9.99"),
        new Pack("fuel_1", PlayerInfo.Param.CurrentFuel, 5, "$0.99"),
        new Pack("fuel_2", PlayerInfo.Param.CurrentFuel, 15, "$1.99"),
        new Pack("fuel_3", PlayerInfo.Param.CurrentFuel, 30, "$2.99")
    };

    public static int GetAdd(int id)
    {
        return packs[id].add;
    }
}
