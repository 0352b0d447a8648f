/*
 * empty save data type, named by the module's SaveDataType override.
 */
namespace Celeste.Mod.YoinkB;

public class YoinkBModuleSaveData : EverestModuleSaveData {
}
