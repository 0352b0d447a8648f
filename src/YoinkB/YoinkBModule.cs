/*
 * registers the mod with Everest and exposes its settings, session and save data as static
 * properties; Load and Unload hook nothing.
 */
using System;

namespace Celeste.Mod.YoinkB;

public class YoinkBModule : EverestModule {
    public static YoinkBModule Instance { get; private set; }

    public override Type SettingsType => typeof(YoinkBModuleSettings);
    /// <summary>
    /// each cast relies on the matching Type override naming the same class, and on Instance having
    /// been set by the constructor.
    /// </summary>
    public static YoinkBModuleSettings Settings => (YoinkBModuleSettings) Instance._Settings;

    public override Type SessionType => typeof(YoinkBModuleSession);
    public static YoinkBModuleSession Session => (YoinkBModuleSession) Instance._Session;

    public override Type SaveDataType => typeof(YoinkBModuleSaveData);
    public static YoinkBModuleSaveData SaveData => (YoinkBModuleSaveData) Instance._SaveData;

    public YoinkBModule() {
        Instance = this;
        Logger.SetLogLevel(nameof(YoinkBModule), LogLevel.Info);
    }

    public override void Load() {
    }

    public override void Unload() {
    }
}
