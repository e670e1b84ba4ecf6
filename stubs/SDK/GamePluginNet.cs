// Stand-in for the com.selrenex.GamePluginNet plugin namespace (imported by GameRetaus, nothing from it is called): not the maker's code.
namespace com.selrenex.GamePluginNet
{
	internal static class GamePluginNetStandIn
	{
	}
}
