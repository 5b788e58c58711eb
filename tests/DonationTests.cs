using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class DonationTests
{
	[Fact]
	public void APurchaseRecordsTheDonationOnlyOncePaid()
	{
		Host.Reset();
		Host.SetDataPath(Path.Combine(Path.GetTempPath(), "donation-test-" + Path.GetRandomFileName()));
		UnityPurchasing.Prices["donation"] = "€1.99";
		IAPController iap = null;
		Host.RegisterScene("level_select", () =>
		{
			var control = new GameObject("MainGameControl");
			control.AddComponent<MainGameControl>();
			iap = control.AddComponent<IAPController>();
			iap.productIds = new[] { "donation" };
		});
		Host.LoadScene(0);
		Host.Step();

		iap.OnPurchaseClicked("donation");
		Assert.False(MainGameControl.control.thisPlayerData.userHasDonated);

		UnityPurchasing.PaysForTests = true;
		try { iap.OnPurchaseClicked("donation"); }
		finally { UnityPurchasing.PaysForTests = false; }
		Assert.True(MainGameControl.control.thisPlayerData.userHasDonated);
		Assert.Empty(Host.Exceptions);
	}
}
