/*
 * Static catalogue of seven weapon items, built with localized texts and sprites loaded from
 * Resources. Each item has two offers: count and price paid with buyImg, and countFlight and
 * priceFlight paid with buyImgFlight. Accessors take either an array index, which throws when out
 * of range, or a Constants.Weapons value. The weapon versions scan for the first match and return
 * 0 or null when none is found. The buyed flag lives only in memory and is recomputed by
 * SetDefaults.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponList
{
    public class WeaponItem
    {
        public int id;
        public Constants.Weapons currentWeapon;
        public string name;
        public string countText;
        public string descr;
        public string priceText;
        public string buyedText;
        public string buyText;
        public int count;
        public int price;
        public bool premiun;
        public bool buyed;
        public Sprite image;
        public Sprite buyImg;
        public Sprite buyImgFlight;
        public int countFlight;
        public int priceFlight;

        /// <summary>
        /// Localizator keys come from the id, e.g. id 3 reads weapon_name3 and weapon_descr3; buyed
        /// starts false.
        /// </summary>
        public WeaponItem(int id, Constants.Weapons weapon, string sprite, string moneySprite, int count, int price, bool premium, string moneySpriteFlight, int countFlight, int priceFlight)
        {
            name = Localizator.s("weapon_name" + id.ToString());
            this.count = count;
            countText = Localizator.s("weapon_count") + ": " + count.ToString();
            descr = Localizator.s("weapon_descr" + id.ToString());
            this.currentWeapon = weapon;
            this.price = price;
            priceText = SFun.SetPrice(price);
            this.premiun = premium;
            this.image = Resources.Load<Sprite>("UI/Weapons/" + sprite);
            this.buyedText = Localizator.s("weapon_buyed");
            this.buyImg = Resources.Load<Sprite>("UI/Shop/" + moneySprite);
            this.buyText = Localizator.s("buy");
            this.buyImgFlight = Resources.Load<Sprite>("UI/Shop/" + moneySpriteFlight);
            this.countFlight = countFlight;
            this.priceFlight = priceFlight;
        }
    }


    /// <summary>
    /// Arguments are id, weapon, item sprite, money sprite, count, price, premium, second money
    /// sprite, second count and second price. E.g. item 4 offers 10 rockets for 3000 or 7 for 40.
    /// The texts are fixed in whatever language Localizator reports when this static array is
    /// built.
    /// </summary>
    public static WeaponItem[] items = new WeaponItem[]{
        new WeaponItem(1, Constants.Weapons.Explosive, "maschine_gun_ammo", "money_01", 100, 1000, false, "medal_01", 50, 20),
        new WeaponItem(2, Constants.Weapons.Shotgun, "fraction", "money_01", 50, 2000, false, "medal_01", 25, 40),
        new WeaponItem(3, Constants.Weapons.Bomb, "bomb", "money_01", 25, 1500, false, "medal_01", 20, 20),
        new WeaponItem(4, Constants.Weapons.RocketSimple, "rocket", "money_01", 10, 3000, false,"medal_01",7,40),
        new WeaponItem(5, Constants.Weapons.RocketAuto, "homing_rocket", "money_01", 10, 4000, false,"medal_01",7,60),
        new WeaponItem(6, Constants.Weapons.Electromagnet, "electro", "medal_01", 3, 80, true,"medal_01",2,70),
        new WeaponItem(7, Constants.Weapons.AirSupport, "airstrike", "medal_01", 2, 100, true,"medal_01",1,90)
    };

    public static int GetCount()
    {
        return items.Length;
    }

    /// <summary>
    /// The index accessors do no range checks; valid indexes are 0 to GetCount() - 1.
    /// </summary>
    public static string GetName(int i)
    {
        return items[i].name;
    }

    public static string GetCountText(int i)
    {
        return items[i].countText;
    }

    public static string GetDescr(int i)
    {
        return items[i].descr;
    }

    public static int GetPrice(int i)
    {
        return items[i].price;
    }

    /// <summary>
    /// Returns the same count field as GetMenuCount(Constants.Weapons); 0 when no item has the
    /// weapon.
    /// </summary>
    public static int GetCountInPack(Constants.Weapons weapon)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (weapon == items[i].currentWeapon)
                return items[i].count;
        }
        return 0;
    }
    /// <summary>
    /// 0 when no item matches; e.g. Shotgun gives 2000.
    /// </summary>
    public static int GetPrice(Constants.Weapons weapon)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (weapon == items[i].currentWeapon)
                return items[i].price;
        }
        return 0;
    }

    public static string GetPriceText(int i)
    {
        return items[i].priceText;
    }

    public static Sprite GetSprite(int i)
    {
        return items[i].image;
    }

    public static bool isPremuim(int i)
    {
        return items[i].premiun;
    }

    public static string GetBuyedText(int i)
    {
        return items[i].buyedText;
    }

    /// <summary>
    /// Sets only the in-memory flag; the next SetDefaults call overwrites it.
    /// </summary>
    public static void Buy(int i)
    {
        items[i].buyed = true;
    }

    public static bool isBuyed(int i)
    {
        return items[i].buyed;
    }

    public static Sprite GetMoneySprite(int i)
    {
        return items[i].buyImg;
    }

    public static string GetBuyText(int i)
    {
        return items[i].buyText;
    }

    public static int GetFlightPrice(int i)
    {
        return items[i].priceFlight;
    }

    /// <summary>
    /// 0 when no item matches; e.g. AirSupport gives 90.
    /// </summary>
    public static int GetFlightPrice(Constants.Weapons weapon)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (weapon == items[i].currentWeapon)
                return items[i].priceFlight;
        }
        return 0;
    }

    public static int GetFlightCount(int i)
    {
        return items[i].countFlight;
    }

    /// <summary>
    /// Returns the count field by index, the same value as the first offer's count.
    /// </summary>
    public static int GetMenuCount(int i)
    {
        return items[i].count;
    }

    public static int GetMenuCount(Constants.Weapons weapon)
    {
        for(int i = 0; i<items.Length; i++)
        {
            if (weapon == items[i].currentWeapon)
                return items[i].count;
        }
        return 0;
    }

    public static int GetFlightCount(Constants.Weapons weapon)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (weapon == items[i].currentWeapon)
                return items[i].countFlight;
        }
        return 0;
    }

    public static Constants.Weapons GeCurrentWeapon(int i)
    {
        return items[i].currentWeapon;
    }

    public static Sprite GetMoneySpriteFlight(int i)
    {
        return items[i].buyImgFlight;
    }

    /// <summary>
    /// Returns null when no item matches.
    /// </summary>
    public static Sprite GetMoneySpriteFlight(Constants.Weapons weapon)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (weapon == items[i].currentWeapon)
                return items[i].buyImgFlight;
        }
        return null;
    }

    /// <summary>
    /// An item counts as bought only when PlayerInfo reports ammo above zero for its weapon, so
    /// flags set by Buy are replaced.
    /// </summary>
    public static void SetDefaults()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (PlayerInfo.GetWeaponAmmo(items[i].currentWeapon, false) > 0)
                items[i].buyed = true;
            else
                items[i].buyed = false;
        }
    }
}
