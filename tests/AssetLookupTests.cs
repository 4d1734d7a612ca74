/*
 * Checks AssetHolder lookups in the TestCompat level: menu cars by number, boss presets by index,
 * a cup config reached through a registered asset, ambiance sounds and text effects, and a
 * material track length read from an lwAssetHolder built in the test.
 */
using UnityEngine;
using Xunit;

public class AssetLookupTests : HostTest
{
    [Fact]
    public void AssetHolderFindsCarsPresetsConfigsAndMusic()
    {
        Start("TestCompat");
        AssetHolder ah = AssetHolder.get();
        Assert.Equal("Car1", ah.GetMenu_Car(1).name);
        Assert.Equal("Car2", ah.GetMenu_Car(2).name);
        Assert.Equal(3, ah.GetCarCount());

        // Nine presets named Boss0 to Boss8 are put in by hand, so each name in the asserts tells
        // which slot a lookup chose.
        ah.m_bossPresetPrefabArray = new GameObject[9];
        for (int i = 0; i < 9; i++)
            ah.m_bossPresetPrefabArray[i] = new GameObject("Boss" + i).AddComponent<FF_BossPreset>().gameObject;
        Assert.Equal("Boss0", ah.GetBossPreset(12).name);
        Assert.Null(ah.GetBossPreset(-1));
        Assert.Equal("Boss7", ah.GetBossPreset(2, 1).name);

        CupConfig cup = new CupConfig();
        Engine.RegisterAsset("Cups/Cup1", cup);
        // The config is given as a full project path while the asset was registered under
        // Cups/Cup1, so the test expects the lookup to reach it from the part under Resources
        // without the extension.
        ah.sCup_Configs = new string[] { "Assets/Data/Resources/Cups/Cup1.asset" };
        Assert.Same(cup, ah.GetCupConfig(0));

        Assert.Equal("Ambiance3", ah.GetAmbianceSound(3).name);
        Assert.Null(ah.GetAmbianceSound(4));
        Assert.Null(ah.GetTextEffectPrefab(5));
        Assert.Equal(0, lwAssetHolder.GetAssetArrayCount("Unknown"));

        GameObject box = new GameObject("MaterialBox");
        box.AddComponent<MaterialBox>().decorMatArray = new Material[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
        GameObject holder = new GameObject("Holder");
        // The holder stays inactive while its arrays are filled, so whatever runs when it becomes
        // active already sees the MaterialBox entry.
        holder.active = false;
        holder.AddComponent<lwAssetHolder>().m_assetArrays = new lwAssetHolder.AssetArray[]
        {
            new lwAssetHolder.AssetArray { name = "MaterialBox", assets = new Object[] { box } },
        };
        holder.active = true;
        Assert.Equal(2, ah.GetMaterialTrackLength());
    }
}
