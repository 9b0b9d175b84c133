// The mission's rewards, set in the scene: AddBonuses totals them, SetUserBonuses pays them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BonusesManager : MonoBehaviour
{
    [Serializable]
    public class MissionBonus
    {
        public string name;
        public int money;
        public int premium;
    }

    public List<MissionBonus> bonuses = new List<MissionBonus>();
    public int result;
    public int resultPremium;

    public List<MissionBonus> GetActiveBonuses()
    {
        // Only bonuses with some positive reward count: money -5 with premium 0 is dropped, but
        // money -5 with premium 3 is kept and takes 5 off the total.
        return bonuses.FindAll(b => b.money > 0 || b.premium > 0);
    }

    public void AddBonuses()
    {
        // Both totals restart at zero, so calling AddBonuses again recomputes them instead of
        // adding to the last result.
        result = resultPremium = 0;
        foreach (MissionBonus b in GetActiveBonuses())
        {
            result += b.money;
            resultPremium += b.premium;
        }
    }

    /// <summary>
    /// Pays the totals as they stand; without AddBonuses first it pays zero or totals from an
    /// earlier call.
    /// </summary>
    public void SetUserBonuses()
    {
        PlayerInfo.Add(PlayerInfo.Param.Money, result);
        PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, resultPremium);
    }
}
