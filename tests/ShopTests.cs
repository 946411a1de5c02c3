using UnityEngine;
using Xunit;

public class ShopTests : World
{
    [Fact]
    public void BuyingAClothForCoinsThroughItsRowAddsItAndTakesThePrice()
    {
        Scenes.Start();
        Engine.Frame();
        Shop shop = Find<Shop>();

        Program.Row(shop, "Cap").GetComponentsInChildren<ShopBuy>()[0].TryBuy();

        Assert.Equal(new[] { "None", "Cap" }, Virtual.Save.GarantedSave.ClothBuyed);
        Assert.Equal(200, Virtual.Save.GarantedSave.Coins.GetValue());
    }
}
