using RakutenWatcher;
using Xunit;

namespace RakutenWatcher.Tests
{
	public class RakutenUrlCheckerTests
	{
		[Fact]
		public void MallAndLoginPagesCountButTheAskPageDoesNot()
		{
			Assert.True(RakutenUrlChecker.IsRakutenMallUrl("https://step.rakuten.co.jp/rms/mall/basket/vc"));
			Assert.True(RakutenUrlChecker.IsRakutenMallUrl("https://grp01.id.rakuten.co.jp/rms/nid/vc?__event=login"));
			Assert.False(RakutenUrlChecker.IsRakutenMallUrl("https://ask.step.rakuten.co.jp/rms/mall/cartAdd/"));
			Assert.False(RakutenUrlChecker.IsRakutenMallUrl("http://item.rakuten.co.jp/shop/item/"));
			Assert.False(RakutenUrlChecker.IsRakutenMallUrl(null));
		}
	}
}
