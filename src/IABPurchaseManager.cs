/*
 * Restores Google Play purchases: RestorePurchase asks GoogleIAB for the owned SKUs and turns on
 * the matching Game purchase flags. The two instance flags report the outcome after the call:
 * m_CannotBeRestored when nothing is owned, and m_Restored otherwise, even when neither known SKU
 * is among the purchases.
 */
using UnityEngine;
using System.Collections.Generic;

public class IABPurchaseManager : MonoBehaviour
{
    public const string SKU_AUTOREPAIR = "com.ralnovan.parkingbattles.autorepair";
    public const string SKU_REMOVEADS = "com.ralnovan.parkingbattles.removeads";

    // 0 none, -1 unlimited, else the count
    public static int m_AvailableAutoRepair = 0;

    public bool m_Restored;
    public bool m_CannotBeRestored;

    public void RestorePurchase()
    {
        m_Restored = false;
        m_CannotBeRestored = false;

        List<string> purchases = GoogleIAB.queryPurchases();
        if (purchases.Count == 0)
        {
            m_CannotBeRestored = true;
            return;
        }

        if (purchases.Contains(SKU_AUTOREPAIR))
        {
            Game.PurchaseAutoRepair(true);
        }
        if (purchases.Contains(SKU_REMOVEADS))
        {
            Game.RemoveAdsIsPurchased();
        }
        Game.RestorePurchaseDone = true;
        m_Restored = true;
    }
}
