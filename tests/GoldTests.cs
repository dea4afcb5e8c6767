using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GoldTests
{
    [Fact]
    public void SavedGoldIsRestoredAndAddGoldSavesAndShowsIt()
    {
        Host.Reset();
        PlayerPrefs.SetInt("Gold", 1000);
        Scenes.Open(1);
        var goldText = GameObject.FindGameObjectWithTag("GoldTextField").GetComponent<Text>();
        Assert.Equal(1000, CG_GameManager.Instance.Gold);
        Assert.Equal("1000", goldText.text);

        CG_GameManager.Instance.AddGold(-300);
        Assert.Equal(700, PlayerPrefs.GetInt("Gold"));
        Assert.Equal("700", goldText.text);
    }
}
