using UnityEngine;

/// <summary>
/// The in-app shop. For now it holds only what callers read: the pack SKU list and the fighters
/// of each pack (all empty), and a purchase entry point that does nothing yet.
/// </summary>
public class ShopManager : SingletonMono<ShopManager>
{
    public static string[] AGamePack = new string[0];

    public static string[] Pack1_Fighters = new string[0];
    public static string[] Pack2_Fighters = new string[0];
    public static string[] Pack3_Fighters = new string[0];
    public static string[] Pack4_Fighters = new string[0];
    public static string[] Pack5_Fighters = new string[0];
    public static string[] PackNoel_Fighters = new string[0];

    public void BuyAGamePack(int packIndex)
    {
    }
}
