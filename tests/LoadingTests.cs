using UnityEngine;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void SplashWithPermissionGivenLoadsTheMenu()
    {
        Host.Reset();
        PlayerPrefs.SetInt("UserHasGivenPermission", 1);
        Scenes.Open(0);
        Host.StepUntil(() => Scenes.Active == "Menu", 200);
        Host.Step();
        Assert.True(CG_MainMenu.Instance.MENU_MainMenu.activeSelf);
    }
}
