// Stand-in for Graphy (performance monitor asset): only the types the game's Graphy UI interfaces name.
namespace Tayx.Graphy
{
    public class GraphyManager
    {
        public enum ModuleState { FULL, TEXT, BASIC, BACKGROUND, OFF }

        public enum ModulePosition { TOP_RIGHT, TOP_LEFT, BOTTOM_RIGHT, BOTTOM_LEFT, FREE }
    }
}

// The game's IMovable imports this namespace; one type makes it exist.
namespace Tayx.Graphy.Utils.NumString
{
    public static class G_IntString { }
}
