// Stand-in for the game's Zorro.Core library. Not the library: only the members the plug-in calls.
namespace Zorro.Core { }
namespace Zorro.Core { internal class ZorroNamespace { } }
