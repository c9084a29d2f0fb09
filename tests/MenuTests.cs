using Xunit;

namespace Tests
{
	public class MenuTests
	{
		[Fact]
		public void BootShowsBalanceNameAndSettings()
		{
			var play = new Play();
			play.Do("frames 10");
			Assert.Equal("You have 0", play.Value("menu/menuUI/txtZcoinBalance"));
			Assert.StartsWith("Survivor", play.Value("menu/menuUI/txtPlayerName"));
			Assert.Null(play.Value("menu/menuUI/panelSettings/panelSettingsQuality"));
			play.Do("tap btnMenuSettings", "frames 1");
			Assert.Equal("btnQuality2", play.Value("menu/menuUI/panelSettings/panelSettingsQuality"));
			Assert.Equal("500", play.Value("menu/menuUI/panelSettings/drawDistance"));
		}
	}
}
