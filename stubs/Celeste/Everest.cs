// A plain stand-in for Everest, the mod loader of Celeste: a mod's module and its data, the logger,
// the [CustomEntity] attribute and the loading of a module, written from what the mod and its example call.
namespace Celeste.Mod {
    public abstract class EverestModule {
        public abstract Type SettingsType { get; }
        public abstract Type SessionType { get; }
        public abstract Type SaveDataType { get; }

        public EverestModuleSettings _Settings { get; set; }
        public EverestModuleSession _Session { get; set; }
        public EverestModuleSaveData _SaveData { get; set; }

        public abstract void Load();
        public abstract void Unload();
    }

    public class EverestModuleSettings {
    }

    public class EverestModuleSession {
    }

    public class EverestModuleSaveData {
    }

    public enum LogLevel { Info }

    public static class Logger {
        public static readonly Dictionary<string, LogLevel> Levels = new();

        public static void SetLogLevel(string tag, LogLevel level) => Levels[tag] = level;
    }

    public static class Everest {
        public static readonly List<EverestModule> Modules = new();

        // loads a mod's module as Everest does: its settings, session and save data from its own types, then Load
        public static void Register(EverestModule module) {
            // These are created fresh each time. Everest loads a module's saved settings and save
            // data from file.
            module._Settings = (EverestModuleSettings) Activator.CreateInstance(module.SettingsType);
            module._Session = (EverestModuleSession) Activator.CreateInstance(module.SessionType);
            module._SaveData = (EverestModuleSaveData) Activator.CreateInstance(module.SaveDataType);
            Modules.Add(module);
            module.Load();
        }
    }
}

namespace Celeste.Mod.Entities {
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomEntityAttribute : Attribute {
        public readonly string ID;

        public CustomEntityAttribute(string id) {
            ID = id;
        }
    }
}
