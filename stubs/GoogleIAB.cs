// Stand-in for Google Play billing: the store owns nothing here, so it answers that nothing was bought.
// Only a test's own call to GrantForTest gives it a purchase.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
    static List<string> owned = new List<string>();

    public static List<string> queryPurchases()
    {
        Engine.Print("[billing] purchases: " + (owned.Count == 0 ? "none" : string.Join(", ", owned)));
        return new List<string>(owned);
    }

    public static void GrantForTest(string sku) { owned.Add(sku); }
}
