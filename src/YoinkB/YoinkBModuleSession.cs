/*
 * empty session type, named by the module's SessionType override.
 */
namespace Celeste.Mod.YoinkB;

public class YoinkBModuleSession : EverestModuleSession {
    public YoinkBModuleSession() {
    }
}
