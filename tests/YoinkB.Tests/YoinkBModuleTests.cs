/*
 * Registers the module as Everest does, then checks that its static Settings, Session and SaveData
 * are of the mod's own types.
 */
using Celeste.Mod;
using Celeste.Mod.YoinkB;
using Xunit;

public class YoinkBModuleTests {
    [Fact]
    public void LoadsWithItsOwnSettingsSessionAndSaveData() {
        Everest.Register(new YoinkBModule());

        Assert.IsType<YoinkBModuleSettings>(YoinkBModule.Settings);
        Assert.IsType<YoinkBModuleSession>(YoinkBModule.Session);
        Assert.IsType<YoinkBModuleSaveData>(YoinkBModule.SaveData);
    }
}
