/*
 * empty settings type, named by the module's SettingsType override.
 */
namespace Celeste.Mod.YoinkB;

public class YoinkBModuleSettings : EverestModuleSettings {
}
